/*
 * Lists attached Blink1 devices by path through the library. It builds a device object for a path
 * only if that path is currently listed; an unlisted path returns null rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ThingM.Blink1;

namespace Jalvefen.Outlook.Radar.BlinkOne.Hardware
{
    public class BlinkOneFactory: IBlinkOneFactory
    {
        public IBlinkOneDevice GetDevice( String deviceId ){
            if (GetDevicePaths().Contains(deviceId))
            {
                return new BlinkOneDevice(deviceId);
            }
            else
            {
                return null;
            }
        }

        public IEnumerable<String> GetDevicePaths(){
            return ThingM.Blink1.Blink1Info.GetDevicePath();
        }
    }
}
