/*
 * Ways a rule can match text; each Description attribute holds the label text, and Contains is the
 * zero default.
 */
using System.ComponentModel;

namespace Jalvefen.Outlook.Modules.Radar.Rules
{
    public enum MatchType
    {
        [Description("Contains")]
        Contains = 0,
        [Description("Starts with")]
        StartsWith,
        [Description("Matches regular expression")]
        Regex
    }
}
