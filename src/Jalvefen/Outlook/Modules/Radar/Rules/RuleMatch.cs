/*
 * Pairs a radar rule with an appointment it applies to. The constructor rejects null for either
 * one, and the internal setters allow only this assembly to reassign them.
 */
using Jalvefen.Outlook.Modules.Radar.Calendar;
using System;

namespace Jalvefen.Outlook.Modules.Radar.Rules
{
    public class RuleMatch
    {
        public RadarRule Rule { get; internal set; }
        public IRadarAppointment Appointment { get; internal set; }

        public RuleMatch(RadarRule rule, IRadarAppointment appointment)
        {
            if (rule == null)
                throw new ArgumentNullException(nameof(rule));

            if (appointment == null)
                throw new ArgumentNullException(nameof(appointment));

            this.Rule = rule;
            this.Appointment = appointment;
        }
    }
}
