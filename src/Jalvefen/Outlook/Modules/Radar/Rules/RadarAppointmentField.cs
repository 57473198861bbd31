/*
 * Appointment fields a rule can test; as flags they combine, so Subject | Location is 0x3.
 */
using System;
using System.ComponentModel;

namespace Jalvefen.Outlook.Modules.Radar.Rules
{
    [Flags]
    public enum RadarAppointmentField
    {
        [Description("Subject")]
        Subject = 0x1,
        [Description("Location")]
        Location = 0x2,
    }
}
