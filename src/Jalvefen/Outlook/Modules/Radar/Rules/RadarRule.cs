/*
 * Holds one radar rule: which appointment fields to test, how to compare them with MatchText,
 * which display to drive and how long before the appointment to start. The XML constructor fills
 * it through LoadFromXml, which sets IsValid, and AsXml writes the same element names back.
 * IsMatch decides whether an appointment fits, while GetConfiguration and SetConfiguration move
 * the stored DisplayConfiguration element to and from a RadarRuleDisplayConfig.
 */
using Jalvefen.Outlook.Modules.Radar.Calendar;
using Jalvefen.Outlook.Radar.Common.Display;
using Jalvefen.SlickSchedule.Common.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Jalvefen.Outlook.Modules.Radar.Rules
{
  public class RadarRule 
  {
    ILogger logger;
    XElement displayConfigXml;
    bool isDefaultRule = false;
    string matchText;
    MatchType matchType = MatchType.StartsWith;
    RadarAppointmentField matchField = RadarAppointmentField.Subject;
    string displayId = null;
    bool isValid = false;
    TimeSpan leadtime;

    public bool IsDefault
    {
      get { return isDefaultRule; }
      set { isDefaultRule = value; }
    }

    public string MatchText 
    {
      get { return matchText; } 
      set { matchText = value; } 
    }

    public MatchType MatchType 
    { 
      get { return matchType; } 
      set { matchType = value; } 
    }

    public RadarAppointmentField MatchField 
    { 
      get { return matchField; } 
      set { matchField = value; } 
    }

    public virtual string DisplayId 
    { 
      get { return displayId; } 
      set { displayId = value; } 
    }

    public bool IsValid 
    { 
      get { return isValid; } 
      private set { isValid = value; } 
    }

    public TimeSpan LeadTime 
    { 
      get { return leadtime; } 
      set { leadtime = value; } 
    }

    public RadarRule(XElement radarXml, ILoggingService loggingService)
    {
      if (radarXml == null)
      {
        throw new ArgumentNullException("radarXml");
      }
      if (loggingService == null)
      {
        throw new ArgumentNullException("loggingService");
      }

      logger = loggingService.GetLogger("RadarRule");
      LoadFromXml(radarXml);
    }

    /// <summary>
    /// Leaves logger null, which is why every log call here uses the null-conditional operator;
    /// IsValid stays false.
    /// </summary>
    public RadarRule() : base() { }

    public XDocument AsXml()
    {
      var doc = new XDocument();
      // Element names match those LoadFromXml reads, so the output loads back; LeadTime.ToString()
      // gives a form such as 00:15:00 that TimeSpan.TryParse accepts, and a null displayConfigXml
      // is left out.
      doc.Add(new XElement("Rule",
                new XAttribute("IsDefault", this.IsDefault),
                new XElement("DisplayId", this.DisplayId),
                new XElement("LeadTime", this.LeadTime.ToString()),
                new XElement("MatchText", this.MatchText),
                new XElement("MatchType", this.MatchType.ToString()),
                new XElement("MatchField", this.MatchField.ToString()),
                this.displayConfigXml
              )
      );
      return doc;
    }

    private void LoadFromXml(XElement ruleXml)
    {
      // Collects the names of fields that are missing or fail to parse; the rule is valid only
      // when none are collected. MatchText is not checked.
      var errs = new List<string>();
      try
      {
        this.IsDefault = (bool?)ruleXml.Attribute("IsDefault") ?? false;
        this.MatchText = (string)ruleXml.Element("MatchText");
        this.DisplayId = (string)ruleXml.Element("DisplayId");
        displayConfigXml = ruleXml.Element("DisplayConfiguration");

        if (string.IsNullOrEmpty(this.DisplayId))
        {
          errs.Add("DisplayID");
        }

        TimeSpan timeSpan;
        // A missing element becomes an empty string, which fails to parse and is recorded;
        // 00:15:00 gives a 15-minute lead.
        if (TimeSpan.TryParse( (string)ruleXml.Element("LeadTime")  ?? "", out timeSpan))
        {
          this.LeadTime = timeSpan;
        }
        else
        {
          errs.Add("LeadTime");
        }

        MatchType matchType;
        // An empty or unknown name fails here, and the property keeps its default (StartsWith, or
        // Subject for MatchField).
        if (Enum.TryParse<MatchType>((string)ruleXml.Element("MatchType") ?? "", out matchType))
        {
          this.MatchType = matchType;
        }
        else
        {
          errs.Add("MatchType");
        }

        RadarAppointmentField matchField;
        if (Enum.TryParse<RadarAppointmentField>((string)ruleXml.Element("MatchField") ?? "", out matchField))
        {
          this.MatchField = matchField;
        }
        else
        {
          errs.Add("MatchField");
        }

        if(displayConfigXml == null)
        {
          errs.Add("DisplayConfiguration");
        }

        // If an exception is thrown before this line, IsValid keeps its false default and the
        // catch only logs.
        IsValid = errs.Count == 0;

        if (!IsValid)
        {
          var errorFields = string.Join(",", errs.ToArray());
          logger?.Error($"Invalid Rule XML field(s): {errorFields}");
        }
        else
        {
          logger?.Debug($"Loaded {{ DisplayID: {this.DisplayId}, LeadTime: {this.LeadTime}, MatchType: {this.MatchType}, MatchField: {this.MatchField}, MatchText: {this.MatchText}");
        }
      }
      catch (Exception ex)
      {
        logger?.Error(ex, $"Invalid Rule XML: {ruleXml.ToString()}");
      }
    }

    /// <summary>
    /// MatchField works as flags: each enum value whose bits are all in it is tested, and the first
    /// matching field returns true. Only Subject and Location read text; other fields test an empty
    /// string. Example: Subject|Location, Contains, MatchText standup, title Daily Standup matches
    /// on Subject.
    /// </summary>
    public virtual bool IsMatch(IRadarAppointment appointment)
    {
      foreach (RadarAppointmentField field in Enum.GetValues(typeof(RadarAppointmentField)))
      {
        if ((field & this.MatchField) == field)
        {
          string fieldValue = ""; 
          switch (field)
          {
            case RadarAppointmentField.Subject:
              fieldValue = appointment.Title ?? "";
              break;
            case RadarAppointmentField.Location:
              fieldValue = appointment.Location ?? "";
              break;
          }

          switch (MatchType)
          {
            case MatchType.StartsWith:
              // StartsWith ignores case with invariant rules; Contains below lowercases both sides
              // with the current culture.
              if (fieldValue.StartsWith(this.MatchText, StringComparison.InvariantCultureIgnoreCase))
              {
                return true;
              }
              break;
            case MatchType.Regex:
              // A malformed pattern makes Regex.IsMatch throw; the exception is swallowed and the
              // field counts as not matching.
              try
              {
                if (Regex.IsMatch(fieldValue, this.MatchText, RegexOptions.IgnoreCase))
                {
                  return true;
                }
              }
              catch { }
              break;
            case MatchType.Contains:
              if (fieldValue.ToLower().Contains(this.MatchText.ToLower()))
              {
                return true;
              }
              break;
          }
        }
      }

      return false;
    }

    public virtual RadarRuleDisplayConfig GetConfiguration(RadarDisplayFactory displayFactory)
    {
      if (displayFactory == null)
      {
        throw new ArgumentNullException("displayFactory");
      }

      // Passes the first child of the DisplayConfiguration wrapper, or null when it has none, to
      // the factory to build the display's config.
      var configXmlElement = this.displayConfigXml.Elements().FirstOrDefault();
      return displayFactory.CreateRadarRuleDisplayConfig(configXmlElement);
    }

    public void SetConfiguration(RadarRuleDisplayConfig config)
    {
      var configXml = config.AsXml();
      if (configXml == null)
      {
        throw new InvalidOperationException("AsXml did not return an XDocument");
      }

      // Wraps the config's root in a new DisplayConfiguration element, the shape GetConfiguration
      // unwraps and AsXml writes out.
      this.displayConfigXml = new XElement("DisplayConfiguration", configXml.Root); 
    }
  }
}
