// Stand-in for the ThingM.Blink1 library (the blink(1) USB light), written from what the add-in
// calls; it drives no hardware.
//
// Attached lights: the environment variable BLINK1_DEVICES lists their device paths (names),
// separated by ',' or ';'. Unset or empty means no light is attached.
//
// Command log: every command sent to a light is appended as one line to
// "<BLINK1_LOG_DIR>/blink1-<device>.log" (BLINK1_LOG_DIR defaults to the current directory;
// characters not allowed in a file name become '_'). Colours are written as #RRGGBB (upper case),
// durations in milliseconds:
//     Open
//     SetColor #RRGGBB
//     FadeToColor <ms> #RRGGBB
//     StopPlayingPreset
//     LoopPresetRange <start> <end>
//     Dispose
// Open throws InvalidOperationException when the light is not attached; any other command on a
// Blink1 that is not open throws InvalidOperationException too. Dispose writes its line only when
// the light was opened.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace ThingM.Blink1
{
    public static class Blink1Info
    {
        /// <summary>The device paths of the lights attached now (from BLINK1_DEVICES).</summary>
        public static List<string> GetDevicePath()
        {
            var value = Environment.GetEnvironmentVariable("BLINK1_DEVICES") ?? "";
            return value.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => s.Trim()).Where(s => s.Length > 0).Distinct().ToList();
        }
    }

    public class Blink1 : IDisposable
    {
        private static readonly object logLock = new object();
        private string devicePath;

        /// <summary>Opens the light at devicePath, or the first attached light when it is null.</summary>
        public void Open(string devicePath = null)
        {
            var attached = Blink1Info.GetDevicePath();
            var path = devicePath ?? attached.FirstOrDefault();
            if (path == null || !attached.Contains(path))
            {
                throw new InvalidOperationException("No blink(1) attached at '" + (path ?? "") + "'.");
            }
            this.devicePath = path;
            Write("Open");
        }

        public void SetColor(ushort red, ushort green, ushort blue)
        {
            Write("SetColor " + Rgb.ToHex(red, green, blue));
        }

        /// <summary>Fades to the colour in millisecond ms; wait blocks for that time.</summary>
        public void FadeToColor(ushort millisecond, ushort red, ushort green, ushort blue, bool wait)
        {
            Write("FadeToColor " + millisecond + " " + Rgb.ToHex(red, green, blue));
            if (wait)
            {
                Thread.Sleep(millisecond);
            }
        }

        public void StopPlayingPreset()
        {
            Write("StopPlayingPreset");
        }

        /// <summary>Plays the presets stored on the light, from start to end, in a loop.</summary>
        public void LoopPresetRange(ushort start, ushort end)
        {
            Write("LoopPresetRange " + start + " " + end);
        }

        public void Dispose()
        {
            if (devicePath != null)
            {
                Write("Dispose");
                devicePath = null;
            }
        }

        private void Write(string line)
        {
            if (devicePath == null)
            {
                throw new InvalidOperationException("The blink(1) is not open.");
            }
            var dir = Environment.GetEnvironmentVariable("BLINK1_LOG_DIR");
            if (string.IsNullOrEmpty(dir))
            {
                dir = Directory.GetCurrentDirectory();
            }
            var name = new string(devicePath.Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c).ToArray());
            lock (logLock)
            {
                Directory.CreateDirectory(dir);
                File.AppendAllText(Path.Combine(dir, "blink1-" + name + ".log"), line + Environment.NewLine);
            }
        }
    }

    /// <summary>One step of a pattern: a colour and a time in milliseconds.</summary>
    public class Blink1Preset
    {
        public Blink1Preset(ushort millisecond, ColorProcessor.IColorProcessor color)
        {
            Millisecond = millisecond;
            Rgb = color.Rgb;
        }

        public ushort Millisecond { get; }

        public Rgb Rgb { get; }
    }

    /// <summary>A colour, each component 0..255.</summary>
    public class Rgb
    {
        public Rgb(ushort red, ushort green, ushort blue)
        {
            Red = red;
            Green = green;
            Blue = blue;
        }

        public ushort Red { get; }
        public ushort Green { get; }
        public ushort Blue { get; }

        public override string ToString() => ToHex(Red, Green, Blue);

        internal static string ToHex(ushort red, ushort green, ushort blue) =>
            string.Format("#{0:X2}{1:X2}{2:X2}", Math.Min(red, (ushort)255), Math.Min(green, (ushort)255), Math.Min(blue, (ushort)255));
    }
}
