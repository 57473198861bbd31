/*
 * Drives one Blink1 light at a fixed device path. PlayPattern converts the steps to library
 * presets and starts a background thread that fades through them in order, over and over, until
 * the stopPlayback event is set. Both TurnOff and a new PlayPattern set that event and join the
 * thread before going on, so each waits for the previous loop to end. Every operation opens and
 * disposes its own connection to the device.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Linq;
using ThingM.Blink1;
using ThingM.Blink1.ColorProcessor;
using System.Reflection;

namespace Jalvefen.Outlook.Radar.BlinkOne.Hardware
{
    public class BlinkOneDevice : IBlinkOneDevice
    {
        /// <summary>
        /// Signalled to end the play loop. It is reset before each new loop starts and stays set
        /// after TurnOff.
        /// </summary>
        private ManualResetEvent stopPlayback = new ManualResetEvent(false);
        private Thread playLoopThread;

        private string devicePath;

        public BlinkOneDevice(string devicePath){
            if( String.IsNullOrEmpty(devicePath) ){
                throw new ArgumentException("devicePath cannot be null or empty", "devicePath");
            }
            this.devicePath = devicePath;
        }

        /// <summary>
        /// Both bounds are narrowed to ushort without a check.
        /// </summary>
        public void LoopPresetRange( int rangeStart, int rangeEnd ){
            using (var blinkOne = new Blink1()){
                blinkOne.Open(devicePath);
                blinkOne.LoopPresetRange((ushort)rangeStart, (ushort)rangeEnd);
            }
        }

        public void PlayPattern( IEnumerable<BlinkOneDevicePreset> pattern ){
            // The old loop is stopped and joined before the event is reset. Resetting first could
            // let the old loop miss the stop signal and keep running alongside the new one.
            stopPlayback.Set();
            playLoopThread?.Join();
            stopPlayback.Reset();

            // ToArray builds every preset up front. Any exception from building one reaches the
            // caller here, after the old loop has already stopped, and then no new loop starts.
            Blink1Preset[] presets = pattern.Select( p => buildBlink1Preset(p) ).ToArray();

            playLoopThread = new Thread(new ParameterizedThreadStart(playImpl));
            playLoopThread.Start(presets);
        }

        private Blink1Preset buildBlink1Preset( BlinkOneDevicePreset preset ){
            IColorProcessor colorProcessor = null;
            // A string starting with # goes straight to the hex parser. Anything else is looked
            // up, ignoring case, as a public static field of HtmlColorName, and that field's
            // constant value is used as the hex string. An unknown name falls back to the fixed
            // hex string. A null Color throws at StartsWith.
            if (preset.Color.StartsWith("#")){
                colorProcessor = new HtmlHexadecimal(preset.Color);
            } else {
                string hex = "#E84A27";
                var fieldInfo = typeof(HtmlColorName).GetField(preset.Color, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
                if (fieldInfo != null){
                    hex = (String)fieldInfo.GetRawConstantValue();
                }
                colorProcessor = new HtmlHexadecimal(hex);
            }
            // The duration is narrowed to UInt16 without a check, so it must lie in 0 to 65535.
            // For example, 70000 wraps to 4464.
            return new Blink1Preset((UInt16)preset.Milliseconds, colorProcessor);
        }

        private void playImpl( object data ){
            Blink1Preset[] presets = (Blink1Preset[])data;
            int presetsCount = presets.Length;

            // An empty pattern ends the thread at once and leaves the light as it was.
            if( presetsCount == 0 ){
                return;
            }

            bool blinkInitialized = true;
            int presetNum = -1;
            do
            {
                // The index starts at -1 and wraps. With three presets it runs 0, 1, 2, 0, and so
                // on.
                presetNum = ++presetNum % presetsCount;

                try
                {
                    // If opening or fading throws InvalidOperationException, that step is skipped
                    // and the loop still waits out its duration before the next one. Other
                    // exceptions are not caught here.
                    using (var blinkOne = new Blink1())
                    {
                        blinkOne.Open(this.devicePath);
                        var rgb = presets[presetNum].Rgb;
                        // The wait below uses this same duration, so each fade has its full time
                        // before the next step starts.
                        blinkOne.FadeToColor(presets[presetNum].Millisecond, rgb.Red, rgb.Green, rgb.Blue, false);

                        blinkInitialized = true;
                    }
                }
                catch (InvalidOperationException)
                {
                    if (blinkInitialized)
                    {
                        blinkInitialized = false;
                    }
                    // Don't die, just try again next time
                }
            } while (!stopPlayback.WaitOne(presets[presetNum].Millisecond));
        }

        /// <summary>
        /// The loop is stopped and joined first, so no fade of it lands after the light is set to
        /// black.
        /// </summary>
        public void TurnOff()
        {
            stopPlayback.Set();
            playLoopThread?.Join();

            using (var blinkOne = new Blink1()){
                blinkOne.Open(this.devicePath);
                // Stops any preset playback running on the device itself, such as one started by
                // LoopPresetRange, before setting all three channels to zero.
                blinkOne.StopPlayingPreset();
                blinkOne.SetColor(0, 0, 0);
            }
        }

        public string DevicePath
        {
            get
            {
                return this.devicePath;
            }
        }

    }
}
