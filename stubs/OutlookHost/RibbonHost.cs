// Part of the Outlook host stand-in: Office's ribbon side. It asks the add-in's extensibility
// object for each ribbon's XML, loads the ribbon (onLoad with an IRibbonUI), and calls the
// callbacks named in that XML, or in the menus its getContent callbacks return, with a ribbon
// control carrying the control's id, tag and the window it is in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace OutlookHost
{
  public class RibbonHost
  {
    private readonly object extensibility;
    private readonly Type controlType;
    private readonly Type ribbonUIType;
    private readonly Dictionary<string, XDocument> ribbons = new Dictionary<string, XDocument>();
    private readonly Dictionary<string, List<XElement>> contents = new Dictionary<string, List<XElement>>();

    public RibbonHost(object extensibility)
    {
      this.extensibility = extensibility;
      var addIn = extensibility.GetType().Assembly;
      controlType = addIn.GetType("Microsoft.Office.Core.IRibbonControl", true);
      ribbonUIType = addIn.GetType("Microsoft.Office.Core.IRibbonUI", true);
    }

    /// <summary>How often the add-in invalidated each ribbon.</summary>
    public Dictionary<string, int> Invalidations { get; } = new Dictionary<string, int>();

    public string GetCustomUI(string ribbonId)
    {
      var xml = (string)Method("GetCustomUI", typeof(string)).Invoke(extensibility, new object[] { ribbonId });
      if (!ribbons.ContainsKey(ribbonId))
      {
        ribbons[ribbonId] = XDocument.Parse(xml);
        contents[ribbonId] = new List<XElement>();
        Invalidations[ribbonId] = 0;
        var onLoad = (string)ribbons[ribbonId].Root.Attribute("onLoad");
        if (onLoad != null)
        {
          Method(onLoad, ribbonUIType).Invoke(extensibility, new[] { ComProxy.Create(new RibbonUI(this, ribbonId), ribbonUIType) });
        }
      }
      return xml;
    }

    /// <summary>Calls the callback that the control's attribute names, as Office does, with the
    /// arguments Office adds after the control (as the pressed state of a checkBox).</summary>
    public object Call(string ribbonId, string controlId, string attribute, object context, params object[] args)
    {
      GetCustomUI(ribbonId);
      var control = ribbons[ribbonId].Root.Descendants().Concat(contents[ribbonId])
        .LastOrDefault(e => (string)e.Attribute("id") == controlId);
      var callback = (string)control?.Attribute(attribute);
      if (callback == null)
      {
        throw new ArgumentException(string.Format("Ribbon {0} has no control {1} with {2}", ribbonId, controlId, attribute));
      }
      var ribbonControl = ComProxy.Create(new RibbonControl(controlId, (string)control.Attribute("tag"), context), controlType);
      var result = Method(callback, new[] { controlType }.Concat(args.Select(a => a.GetType())).ToArray())
        .Invoke(extensibility, new[] { ribbonControl }.Concat(args).ToArray());
      if (attribute == "getContent" && !string.IsNullOrEmpty((string)result))
      {
        contents[ribbonId].AddRange(XDocument.Parse((string)result).Root.DescendantsAndSelf());
      }
      return result;
    }

    private System.Reflection.MethodInfo Method(string name, params Type[] parameterTypes)
    {
      return extensibility.GetType().GetMethod(name, parameterTypes);
    }

    public class RibbonControl
    {
      public RibbonControl(string id, string tag, object context)
      {
        Id = id;
        Tag = tag;
        Context = context;
      }

      public string Id { get; }
      public string Tag { get; }
      public object Context { get; }
    }

    public class RibbonUI
    {
      private readonly RibbonHost host;
      private readonly string ribbonId;

      public RibbonUI(RibbonHost host, string ribbonId)
      {
        this.host = host;
        this.ribbonId = ribbonId;
      }

      public void Invalidate()
      {
        host.Invalidations[ribbonId]++;
      }
    }
  }
}
