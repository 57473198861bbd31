/*
 * Contract for a light, identified by path, that can loop a pattern of color steps and be switched
 * off.
 */
using System;
using System.Collections.Generic;
using ThingM.Blink1.ColorProcessor;

namespace Jalvefen.Outlook.Radar.BlinkOne.Hardware
{
    public interface IBlinkOneDevice
    {
        String DevicePath { get; }

        void PlayPattern( IEnumerable<BlinkOneDevicePreset> pattern );

        void TurnOff();
    }
}
