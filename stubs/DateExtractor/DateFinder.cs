// Stand-in for the DateExtractor library (DateExtractor.DateFinder), written from what the add-in
// calls. The dates and times are found by Microsoft.Recognizers.Text.DateTime (English).
//
// Execute: the loaded text, less every match of RemovalExpressions, is read for dates
// (date, date-time, and the start of date or date-time ranges, or the end of a range that has
// no start, as "by April 12, 2027"; a time alone is skipped).
// - A date written without a year (e.g. "March 5") takes the year given to the constructor.
// - Relative mentions ("tomorrow at 3pm", "next Monday") count from DateTime.Now; a weekday alone
//   means the coming one.
// - An ambiguous time ("10:00") is taken as written (the first reading, 10:00 not 22:00).
// TopHits: the dates found, without duplicates, best first: mentions with a time of day before
// date-only ones, then in the order they appear in the text. Execute returns TopHits[0], or
// DateTime.Now when nothing is found.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Recognizers.Text;
using Microsoft.Recognizers.Text.DateTime;

namespace DateExtractor
{
    public class DateFinder
    {
        /// <summary>Mail header lines: From:, Sent:, To:, Cc:, Bcc:, Subject:, Date:, Reply-To:.</summary>
        public static readonly Regex EmailHeaderRegex = new Regex(
            @"^[ \t>]*(?:From|Sent|To|Cc|Bcc|Subject|Date|Reply-To)[ \t]*:.*$",
            RegexOptions.Multiline | RegexOptions.IgnoreCase);

        /// <summary>
        /// Banner lines: runs of - = _ * ~ (optionally around words, as "-----Original
        /// Message-----"), and external-sender warnings ("CAUTION: ...", "[EXTERNAL] ...",
        /// "This email originated ...").
        /// </summary>
        public static readonly Regex BannerRegex = new Regex(
            @"^[ \t>]*(?:[-=_*~]{3,}(?:[ \t]*[A-Za-z][A-Za-z \t]*[-=_*~]{3,})?[ \t]*\r?" +
            @"|\[?(?:CAUTION|WARNING|EXTERNAL)\b.*" +
            @"|This (?:e-?mail|message) (?:originated|came from|is from)\b.*)$",
            RegexOptions.Multiline | RegexOptions.IgnoreCase);

        private static readonly Lazy<DateTimeModel> model = new Lazy<DateTimeModel>(
            () => new DateTimeRecognizer(Culture.English).GetDateTimeModel());

        private static readonly Regex MonthDayWithoutYear = new Regex(@"^XXXX-\d\d-\d\d");

        private readonly int year;
        private string text = "";

        public DateFinder(int year)
        {
            this.year = year;
        }

        /// <summary>What is taken out of the text before dates are looked for.</summary>
        public List<Regex> RemovalExpressions { get; } = new List<Regex>();

        /// <summary>The dates found by the last Execute, best first.</summary>
        public List<DateTime> TopHits { get; } = new List<DateTime>();

        public void LoadText(string text)
        {
            this.text = text ?? "";
        }

        public DateTime Execute()
        {
            var cleaned = RemovalExpressions.Where(r => r != null).Aggregate(text, (t, r) => r.Replace(t, ""));
            var hits = new List<Tuple<DateTime, bool, int>>();
            foreach (var result in model.Value.Parse(cleaned, DateTime.Now))
            {
                bool hasTime;
                switch (result.TypeName)
                {
                    case "datetimeV2.datetime":
                    case "datetimeV2.datetimerange":
                        hasTime = true;
                        break;
                    case "datetimeV2.date":
                    case "datetimeV2.daterange":
                        hasTime = false;
                        break;
                    default:
                        continue;
                }
                var found = Resolve(result);
                if (found.HasValue)
                {
                    hits.Add(Tuple.Create(found.Value, hasTime, result.Start));
                }
            }
            TopHits.Clear();
            TopHits.AddRange(hits.OrderByDescending(h => h.Item2).ThenBy(h => h.Item3).Select(h => h.Item1).Distinct());
            return TopHits.Count > 0 ? TopHits[0] : DateTime.Now;
        }

        private DateTime? Resolve(ModelResult result)
        {
            object raw;
            if (result.Resolution == null || !result.Resolution.TryGetValue("values", out raw))
            {
                return null;
            }
            var values = ((IEnumerable<object>)raw).OfType<IDictionary<string, string>>().ToList();
            if (values.Count == 0)
            {
                return null;
            }
            string timex;
            values[0].TryGetValue("timex", out timex);
            timex = timex ?? "";
            // Past and future readings of one mention share the timex; then the future one is
            // taken (the last). Different timexes are different readings; then the first.
            var pick = values.All(v => v.ContainsKey("timex") && v["timex"] == timex) ? values.Last() : values[0];
            DateTime when;
            if (!TryRead(pick, out when))
            {
                return null;
            }
            if (MonthDayWithoutYear.IsMatch(timex))
            {
                TryRead(values[0], out when);
                var day = Math.Min(when.Day, DateTime.DaysInMonth(year, when.Month));
                when = new DateTime(year, when.Month, day) + when.TimeOfDay;
            }
            return when;
        }

        private static bool TryRead(IDictionary<string, string> value, out DateTime when)
        {
            string s;
            when = default(DateTime);
            return (value.TryGetValue("value", out s) || value.TryGetValue("start", out s) || value.TryGetValue("end", out s))
                && DateTime.TryParseExact(s, new[] { "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd" },
                    System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out when);
        }
    }
}
