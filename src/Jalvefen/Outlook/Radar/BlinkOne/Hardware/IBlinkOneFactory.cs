/*
 * Contract for listing device paths and getting a device object for one of them.
 */
using System;
using System.Collections.Generic;

namespace Jalvefen.Outlook.Radar.BlinkOne.Hardware
{
    public interface IBlinkOneFactory
    {
        IEnumerable<String> GetDevicePaths();

        IBlinkOneDevice GetDevice( String deviceId );
    }
}
