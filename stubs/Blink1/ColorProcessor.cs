// Stand-in for the ThingM.Blink1 library's colour processors, written from what the add-in calls.
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace ThingM.Blink1.ColorProcessor
{
    /// <summary>Turns a colour written some way into an Rgb.</summary>
    public interface IColorProcessor
    {
        Rgb Rgb { get; }
    }

    /// <summary>A colour written "#RRGGBB" (the '#' may be left out).</summary>
    public class HtmlHexadecimal : IColorProcessor
    {
        public HtmlHexadecimal(string hex)
        {
            var m = Regex.Match(hex ?? "", "^#?([0-9A-Fa-f]{2})([0-9A-Fa-f]{2})([0-9A-Fa-f]{2})$");
            if (!m.Success)
            {
                throw new ArgumentException("Not an HTML hexadecimal colour: '" + hex + "'.", "hex");
            }
            Rgb = new Rgb(Part(m, 1), Part(m, 2), Part(m, 3));
        }

        public Rgb Rgb { get; }

        private static ushort Part(Match m, int i) => ushort.Parse(m.Groups[i].Value, NumberStyles.HexNumber);
    }

    /// <summary>HTML colour names, each holding its "#RRGGBB" value.</summary>
    public static class HtmlColorName
    {
        public const string Aqua = "#00FFFF";
        public const string Black = "#000000";
        public const string Blue = "#0000FF";
        public const string Brown = "#A52A2A";
        public const string Coral = "#FF7F50";
        public const string Crimson = "#DC143C";
        public const string Cyan = "#00FFFF";
        public const string DarkBlue = "#00008B";
        public const string DarkGreen = "#006400";
        public const string DarkOrange = "#FF8C00";
        public const string DarkRed = "#8B0000";
        public const string DeepPink = "#FF1493";
        public const string Fuchsia = "#FF00FF";
        public const string Gold = "#FFD700";
        public const string Gray = "#808080";
        public const string Green = "#008000";
        public const string Indigo = "#4B0082";
        public const string Lime = "#00FF00";
        public const string Magenta = "#FF00FF";
        public const string Maroon = "#800000";
        public const string Navy = "#000080";
        public const string Olive = "#808000";
        public const string Orange = "#FFA500";
        public const string OrangeRed = "#FF4500";
        public const string Pink = "#FFC0CB";
        public const string Purple = "#800080";
        public const string Red = "#FF0000";
        public const string Silver = "#C0C0C0";
        public const string SkyBlue = "#87CEEB";
        public const string Teal = "#008080";
        public const string Turquoise = "#40E0D0";
        public const string Violet = "#EE82EE";
        public const string White = "#FFFFFF";
        public const string Yellow = "#FFFF00";
    }
}
