/*
 * A plain mutable pattern step: a color string and a duration in milliseconds, with no validation
 * of either value.
 */
namespace Jalvefen.Outlook.Radar.BlinkOne.Hardware
{
    public class BlinkOneDevicePreset
    {
        private int milliseconds;
        private string color;

        public int Milliseconds
        {
            get { return this.milliseconds; }
            set { this.milliseconds = value; }
        }

        public string Color
        {
            get { return this.color; }
            set { this.color = value; }
        }

    }
}
