/*
 * Builds the customUI XML that Outlook asks for and routes every ribbon callback back to the
 * provider that declared it. GetCustomUI reads a fresh template and merges the XML of each
 * registered provider that accepts the ribbon ID, matching tabs, groups and controls by idMso or
 * id. Before merging, each callback attribute in a provider's XML is renamed to one of this
 * class's RibbonCallback_ methods. The control's tag is prefixed with a generated key and '$', and
 * that key is mapped in mrCallRoutes to the provider and its method names. When Office calls a
 * RibbonCallback_ method, PassThroughCallback reads the key back from the tag and invokes the
 * provider's method by reflection. Explorer and inspector events invalidate every loaded ribbon so
 * Office asks the callbacks again.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Jalvefen.SlickSchedule.Common.Outlook;
using Jalvefen.SlickSchedule.Common.Outlook.Ribbon;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using Drawing=System.Drawing;
using Stdole=stdole;

namespace Jalvefen.Outlook.Modules.Common.Ribbons
{
  [System.Runtime.InteropServices.ComVisible(true)]
  public partial class RibbonService : IRibbonService, IRibbonExtensibility
  {
    /// <summary>
    /// The customUI namespace that every element lookup in the merge uses; a provider document
    /// whose elements sit in another namespace finds no ribbon element and contributes nothing to
    /// the merge.
    /// </summary>
    readonly XNamespace ns;
    /// <summary>
    /// Separates the generated control key from the provider's own tag in a rewritten tag, so
    /// "K$save" gives key "K" (first segment, GetControlKey) and tag "save" (last segment,
    /// GetControlTag).
    /// </summary>
    public const char TagDivider = '$';


    /// <summary>
    /// Template providing the base ribbon definition.
    /// </summary>
    RibbonTemplate mrRibbonTemplate;

    /// <summary>
    /// List of IRibbonUI interfaces to ribbons provided by this service.
    /// <remarks>
    /// <para>
    /// One for each ribbon provided.
    /// </para>
    /// </remarks>
    /// </summary>
    List<IRibbonUI> mrRibbonInterfaces = new List<IRibbonUI>(); 

    /// <summary>
    /// Kept in registration order, which decides who wins: MergeControls keeps the first definition
    /// of a control id, and LoadImage returns the first provider that can supply an image.
    /// </summary>
    List<RibbonProviderBase> mrRegisteredProviders = new List<RibbonProviderBase>(); 

    /// <summary>
    /// XML per ribbon ID, built once; a provider registered after a ribbon ID was first requested
    /// never appears in that ribbon.
    /// </summary>
    ConcurrentDictionary<string, string> mrGeneratedRibbons = new ConcurrentDictionary<string, string>();

    /// <summary>
    /// Maps the key before TagDivider in a control's tag to the provider and its callback method
    /// names for that control.
    /// </summary>
    ConcurrentDictionary<string, RibbonDelegateRoutes> mrCallRoutes = new ConcurrentDictionary<string, RibbonDelegateRoutes>(); 


    public IEnumerable<RibbonProviderBase> RibbonProviders
    {
      get
      {
        return mrRegisteredProviders.AsEnumerable();
      }
    }



    /// <summary>
    /// Outlook windows can only be hooked once the adapter raises Initialized, so the constructor
    /// only subscribes and does the hooking later.
    /// </summary>
    public RibbonService(IOutlookAdapter outlookAdapter, RibbonTemplate ribbonTemplate)
    {
      ns = @"http://schemas.microsoft.com/office/2009/07/customui";
      mrRibbonTemplate = ribbonTemplate;
      mrOutlookAdapter = outlookAdapter;
      mrOutlookAdapter.Initialized += OutlookAdapter_Initialized;
    }



    /// <summary>
    /// Gives the application once the add-in starts; its windows are hooked then.
    /// </summary>
    IOutlookAdapter mrOutlookAdapter;

    /// <summary>
    /// Every explorer, open now or later, and every inspector's close refresh the ribbons.
    /// </summary>
    void OutlookAdapter_Initialized(object sender, OutlookInitializedEventArgs e)
    {
      var application = mrOutlookAdapter.Application;
      application.Explorers.NewExplorer += Explorers_NewExplorer;
      // Explorers open before Initialized get no NewExplorer event, so they are attached here;
      // later ones come through Explorers_NewExplorer.
      foreach (Explorer explorer in application.Explorers)
      {
        AttachExplorer(explorer);
      }
      // Each new inspector gets its own Close handler through the lambda, which closes over that
      // inspector.
      application.Inspectors.NewInspector += inspector =>
        ((InspectorEvents_10_Event)inspector).Close += () => Inspector_Close(inspector);
    }

    /// <summary>
    /// The events are reached through the ExplorerEvents_10_Event interface; the item from
    /// InlineResponse becomes null under the as-cast when it is not an Inspector, which
    /// Explorer_InlineResponse does not use anyway.
    /// </summary>
    void AttachExplorer(Explorer explorer)
    {
      ((ExplorerEvents_10_Event)explorer).Close += Explorer_Close;
      ((ExplorerEvents_10_Event)explorer).InlineResponse += item => Explorer_InlineResponse(item as Inspector);
    }

    void Explorer_Close()
    {
      RefreshAllRibbons();
    }

    void Inspector_Close(object inspector)
    {
      RefreshAllRibbons();
    }

    void Explorers_NewExplorer(Explorer explorer)
    {
      AttachExplorer(explorer);
    }

    void Explorer_InlineResponse(Inspector inspector)
    {
      RefreshAllRibbons();
    }

    #region IRibbonExtensibility Members

    /// <summary>
    /// The first request for a ribbon ID generates and stores the XML; later requests for that ID
    /// return the stored string unchanged.
    /// </summary>
    public string GetCustomUI(string ribbonID)
    {
      if (!mrGeneratedRibbons.ContainsKey(ribbonID))
      {
        mrGeneratedRibbons[ribbonID] = GenerateCustomUi(ribbonID);
      }
      return mrGeneratedRibbons[ribbonID];
    }

    /// <summary>
    /// Main method to provide a modularized ribbon based on the providers registered with the ribbon service at the time of the ribbons creation.
    /// </summary>
    private string GenerateCustomUi(string ribbonID)
    {
      // Read loads a new document on each call, so merging into it never alters the XML of another
      // ribbon ID.
      var ribbonTemplate = mrRibbonTemplate.Read();

      // The query is deferred and runs in the foreach, in registration order, so each provider
      // merges into a template that already holds the earlier providers' additions.
      var appliableProviders = from p in mrRegisteredProviders
                               where p.CanProvideRibbon(ribbonID)
                               select p;

      foreach (var appliableProvider in appliableProviders)
      {
        MergeProvider(appliableProvider, appliableProvider.GetCustomUI(ribbonID), ribbonTemplate);
      }

      return ribbonTemplate.ToString(SaveOptions.None);
    }

    private void MergeProvider(RibbonProviderBase prProvider, string xml, XDocument baseDoc)
    {
      // Parse throws on malformed provider XML, and the exception leaves GetCustomUI. Reconciling
      // comes first so the elements copied into the template already carry rewritten callbacks and
      // tags.
      var providerXDoc = XDocument.Parse(xml);
      ReconcileRibbonProvider(prProvider, providerXDoc);

      // A provider document without a ribbon element still has its callbacks mapped above but adds
      // nothing; the template must have a ribbon element, since its absence passes null to
      // MergeCustomUI.
      if (providerXDoc.Root.Element(ns + "ribbon") != null)
      {
        var providerRibbonElement = providerXDoc.Root.Element(ns + "ribbon");
        var baseRibbonElement = baseDoc.Root.Element(ns + "ribbon");

        MergeCustomUI(prProvider, providerRibbonElement, baseRibbonElement);
      }
    }

    /// <summary>
    /// Root.Descendants excludes the root itself; only attributes whose local name is in
    /// mrRestrictedAttributes (case-sensitive) are rerouted.
    /// </summary>
    private void ReconcileRibbonProvider(RibbonProviderBase prProvider, XDocument prDoc)
    {
      foreach (var element in prDoc.Root.Descendants())
      {
        foreach (var attribute in element.Attributes().Where(f => mrRestrictedAttributes.Contains(f.Name.LocalName)))
        {
          MapProviderCallbackRoutes(prProvider, attribute);
        }
      }
    }

    /// <summary>
    /// Example: &lt;button tag="save" onAction="DoSave" getLabel="GetLbl"/&gt;. For onAction,
    /// "save" has no divider, so its key is "" and no stored routes are found. New routes with key
    /// K are made, the tag becomes "K$save" and onAction becomes "RibbonCallback_onAction". For
    /// getLabel the tag now yields K, so the same routes object gains getLabel→GetLbl. Every
    /// callback of one control thus shares one routes entry.
    /// </summary>
    private void MapProviderCallbackRoutes(RibbonProviderBase prProvider, XAttribute pAttribute)
    {
      var parentTag = pAttribute?.Parent.Attribute("tag");
      RibbonDelegateRoutes routes = null;
      string originalControlTag = "";
      if (parentTag != null)
      {
        originalControlTag = parentTag.Value;

        string key = GetControlKey(originalControlTag);
        if (mrCallRoutes.ContainsKey(key))
        {
          routes = mrCallRoutes[key];
        }
      }
      else
      {
        // A control without a tag gets an empty one, which ends up as "K$", so its key can still
        // be read back at callback time.
        parentTag = new XAttribute("tag", "");
        pAttribute.Parent?.Add(parentTag);
      }

      if (routes == null)
      {
        routes = new RibbonDelegateRoutes(prProvider);
        mrCallRoutes[routes.ControlKey] = routes;
        parentTag.Value = routes.ControlKey + TagDivider + originalControlTag;
        // Only a newly created routes object records the provider's tag; a reused one already has
        // it from the first attribute of the control.
        routes.OriginalControlTag = originalControlTag;
      }

      // Records the provider's method name under the callback name, so FindRoute("onAction") later
      // returns "DoSave" in the example above.
      routes.AddRoute(pAttribute.Name.LocalName, pAttribute.Value);

      string route = pAttribute.Name.LocalName;
      // A toggleButton's or checkBox's onAction carries a pressed-state argument, so it is pointed
      // at the overload that accepts it.
      if (string.Compare(pAttribute.Parent.Name.LocalName, "toggleButton", false) == 0
          || string.Compare(pAttribute.Parent.Name.LocalName, "checkBox", false) == 0)
      {
        // The element name is compared case-sensitively (false) but the attribute name
        // case-insensitively (true), so only onAction on toggleButton or checkBox becomes
        // "RibbonCallback_onAction_toggleButton".
        if (string.Compare(route, "onAction", true) == 0)
        {
          route += "_toggleButton";
        }

      }
      pAttribute.Value = "RibbonCallback_" + route;
      
    }



    /// <summary>
    /// Only tabs and contextualTabs are merged; any other child of the provider's ribbon element is
    /// ignored. A container missing from the template is created first so the merge always has a
    /// target.
    /// </summary>
    private void MergeCustomUI(RibbonProviderBase prProvider, XElement pProviderRibbonElement, XElement pBaseRibbonElement)
    {
      if(pProviderRibbonElement.Element(ns+"tabs") != null)
      {
        if (pBaseRibbonElement.Element(ns + "tabs") == null)
        {
          pBaseRibbonElement.Add( new XElement(ns + "tabs"));
        }

        var baseTabs = pBaseRibbonElement.Element(ns + "tabs");
        var providerTabs = pProviderRibbonElement.Element(ns + "tabs");

        MergeTabs(prProvider, providerTabs, baseTabs);

      }

      if(pProviderRibbonElement.Element(ns+"contextualTabs") != null)
      {
        if (pBaseRibbonElement.Element(ns + "contextualTabs") == null)
        {
          pBaseRibbonElement.Add(new XElement(ns + "contextualTabs"));
        }

        var baseContextualTabs = pBaseRibbonElement.Element(ns + "contextualTabs");
        var providerContextualTabs = pProviderRibbonElement.Element(ns + "contextualTabs");

        MergeContextualTabs(prProvider, providerContextualTabs, baseContextualTabs);
      }




    }

    /// <summary>
    /// A provider tab is matched to a template tab that has the same value in the same attribute,
    /// idMso first, then id. A match merges groups into it, otherwise a copy of the whole tab is
    /// appended. A tab with neither attribute is skipped. The method is also used for the tab
    /// children of a tabSet.
    /// </summary>
    private void MergeTabs(RibbonProviderBase prProvider, XElement pProviderTabs, XElement pBaseTabs)
    {
      foreach (var tab in pProviderTabs.Elements(ns+"tab"))
      {
        foreach (var idAttr in new string[] {"idMso", "id"})
        {
          if (tab.Attribute(idAttr) != null)
          {
            var tabId = tab.Attribute(idAttr).Value;
            
            var baseTab = pBaseTabs.Elements(ns + "tab")
              .Where(f => f.Attribute(idAttr)?.Value == tabId).FirstOrDefault();

            if (baseTab != null)
            {
              MergeGroups(prProvider, tab, baseTab);
            }
            else
            {
              pBaseTabs.Add(new XElement(tab));
            }
          }
          
        }
      }
    }

    /// <summary>
    /// Same matching one level down: a group with a matching idMso or id has its controls merged,
    /// and an unknown group is copied in whole with its controls.
    /// </summary>
    private void MergeGroups(RibbonProviderBase prProvider, XElement pProviderTab, XElement pBaseTab)
    {
      foreach (var providerGroup in pProviderTab.Elements(ns+"group"))
      {
        foreach (var idAttr in new string[] { "idMso", "id" })
        {
          if (providerGroup.Attribute(idAttr) != null)
          {
            var groupId = providerGroup.Attribute(idAttr).Value;

            var baseGroup = pBaseTab.Elements(ns + "group")
              .Where(f => f.Attribute(idAttr)?.Value == groupId).FirstOrDefault();

            if (baseGroup != null)
            {
              MergeControls(prProvider, providerGroup, baseGroup);
            }
            else
            {
              pBaseTab.Add(new XElement(providerGroup));
            }
          }
          
          
        }
      }
    }

    /// <summary>
    /// A control is added only when no child of the template group, of any element type, has the
    /// same idMso or id value. An existing control is left as it is, so the earliest merged
    /// definition wins. Controls with neither attribute, such as separators, are not added.
    /// </summary>
    private void MergeControls(RibbonProviderBase prProvider, XElement pProviderGroup, XElement pBaseGroup)
    {
      foreach (var control in pProviderGroup.Elements())
      {
        foreach (var idAttr in new string[] { "idMso", "id" })
        {
          if (control.Attribute(idAttr) != null)
          {
            var controlId = control.Attribute(idAttr).Value;

            var baseControl = pBaseGroup.Elements()
              .Where(f => f.Attribute(idAttr)?.Value == controlId).FirstOrDefault();

            if (baseControl == null)
            {
              pBaseGroup.Add(new XElement(control));
            }
          }
          
        }
      }
    }

    /// <summary>
    /// tabSets are matched among any child of contextualTabs by idMso or id; a known tabSet has its
    /// tabs merged through MergeTabs, an unknown one is copied in whole.
    /// </summary>
    private void MergeContextualTabs(RibbonProviderBase prProvider, XElement pProviderContextualTabs, XElement pBaseContextualTabs)
    {
      foreach (var tabSet in pProviderContextualTabs.Elements(ns+"tabSet"))
      {
        foreach (var idAttr in new string[] { "idMso", "id" })
        {
          if (tabSet.Attribute(idAttr) != null)
          {
            var tabSetId = tabSet.Attribute(idAttr).Value;

            var baseTabSet = pBaseContextualTabs.Elements()
              .Where(f => f.Attribute(idAttr)?.Value == tabSetId).FirstOrDefault();

            if (baseTabSet != null)
            {
              MergeTabs(prProvider, tabSet, baseTabSet);
            }
            else
            {
              pBaseContextualTabs.Add(new XElement(tabSet));
            }
          }
        }
      }
    }


    public void RefreshAllRibbons()
    {
      // Invalidate makes Office query every callback of that ribbon again, so labels, visibility
      // and enabled states are recomputed.
      mrRibbonInterfaces.ForEach(f => f.Invalidate());
    }
    /// <summary>
    /// Each IRibbonUI passed here is kept for RefreshAllRibbons.
    /// </summary>
    public void OnRibbonLoaded(IRibbonUI ribbonUI)
    {
      mrRibbonInterfaces.Add(ribbonUI);
    }

    

    /// <summary>
    /// Callback for Ribbon to forward image requests to service.  The methods' fascimile is based on the Ribbon specification.
    /// </summary>
    public Drawing.Bitmap LoadImage(string imageName)
    {
      //Check RibbonProviders in the order in which they were registered (the registration pattern is analagous to named MEF/Unity registrations) and
      //return the first valid result.
      foreach (var ribbonProvider in mrRegisteredProviders)
      {
        try
        {
          // An exception from a provider is swallowed and the next provider is tried.
          if (ribbonProvider.CanProvideImage(imageName))
          {
            return ribbonProvider.GetRibbonImage(imageName);
          }
        }
        catch
        {
        }
      }

      // Null when no provider can supply the image or every one that tried threw.
      return null;
    }

    /// <summary>
    /// "K$save" gives "save", "K$" gives "", and a tag without the divider, or a null or empty tag,
    /// is returned as is.
    /// </summary>
    public string GetControlTag(IRibbonControl control)
    {
      var tag = control.Tag;

      if (string.IsNullOrEmpty(tag))
      {
        return tag;
      }

      if (tag.Contains(TagDivider))
      {
        return tag.Split(new[] { TagDivider }).LastOrDefault();
      }

      return tag;
    }


    /// <summary>
    /// Matches the manifest resource name case-insensitively and returns its whole text, or null
    /// when no name matches.
    /// </summary>
    private static string GetRibbonResource(string name)
    {
      var assembly = System.Reflection.Assembly.GetExecutingAssembly();

      var names = assembly.GetManifestResourceNames();

      for (int i = 0; i < names.Length; i++)
      {
        if (string.Compare(name, names[i], StringComparison.OrdinalIgnoreCase) == 0)
        {
          using (var reader = new System.IO.StreamReader(assembly.GetManifestResourceStream(names[i])))
          {
            if (reader != null)
            {
              return reader.ReadToEnd();
            }
          }
        }

      }
      return null;
    }



    /// <summary>
    /// Registration has to happen before Office first calls GetCustomUI for a ribbon ID, because
    /// that result is cached.
    /// </summary>
    public void RegisterRibbonProvider(RibbonProviderBase provider)
    {
      mrRegisteredProviders.Add(provider);
    }


    public IRibbonExtensibility GetExtensibilityObject()
    {
      return this;
    }
    #endregion



    /// <summary>
    /// "K$save" gives "K"; a tag without the divider gives "", and null throws.
    /// </summary>
    public string GetControlKey(string controlTag)
    {
      if (controlTag == null)
      {
        throw new ArgumentNullException(nameof(controlTag));
      }


      if (controlTag.Contains(TagDivider))
      {
        var segs = controlTag.Split(new[] { TagDivider });
        return segs[0];
      }

      return "";
    }
    /// <summary>
    /// The key from the tag finds the routes, and FindRoute gives the provider method name. That
    /// public method is looked up by exact parameter types: IRibbonControl plus the runtime type of
    /// each non-null argument. So getItemLabel with index 3 looks for (IRibbonControl, Int32). The
    /// provider receives the control wrapped by RibbonControlDecorator.Create with the tag from
    /// GetControlTag. An exception from the method comes out wrapped in TargetInvocationException.
    /// </summary>
    private T PassThroughCallback<T>(string pName, IRibbonControl control, params object[] args)
    {
      if (control == null)
      {
        throw new ArgumentNullException("control");
      }

      var tag = control.Tag;

      if (!string.IsNullOrEmpty(tag))
      {
        string key = GetControlKey(tag);
        if (mrCallRoutes.ContainsKey(key))
        {
          var routes = mrCallRoutes[key];
          var provider = routes.RibbonProvider;

          var method = routes.FindRoute(pName);

          var parameterTypes = new List<Type>();
          parameterTypes.Add(typeof(IRibbonControl));
          if (args != null)
          {
            foreach (var arg in args.Where(f => f!=null))
            {
              parameterTypes.Add(arg.GetType());
            }
          }

          var arguments = new List<object>();
          {
            arguments.Add(RibbonControlDecorator.Create(control, GetControlTag(control)));
            if (args != null) arguments.AddRange(args);


            var methodInfo = provider.GetType().GetMethod(method, parameterTypes.ToArray());

            if (methodInfo != null)
            {
              return (T) methodInfo.Invoke(provider, arguments.ToArray());
            }


          }
        }
      }

      // Reached when the tag is empty, the key has no routes or no method matches, giving false,
      // 0, null or the first enum value to Office.
      return default(T);
    }

    /// <summary>
    /// Used for callbacks that return nothing; the invoked method's result is discarded.
    /// </summary>
    private void PassThroughVoidCallback(string pName, IRibbonControl control, params object[] args)
    {
      PassThroughCallback<object>(pName, control, args);
    }




    /// <summary>
    /// Callback attribute names that ReconcileRibbonProvider rewrites to "RibbonCallback_" plus the
    /// name, compared case-sensitively against each attribute's local name.
    /// </summary>
    private static string[] mrRestrictedAttributes =
    {
      "getTitle", "getImage", "getEnabled", "getVisible", "getLabel", "getKeyTip", "getScreenTip", "getSuperTip", "getDescription",
      "getShowLabel",
      "getShowImage",
      "onAction",
      "getSize",
      "getItemCount",
      "getItemLabel","getItemScreentip","getItemSupertip", "getItemImage","getItemID","getItemContent",
      "getPressed",
      "getText","onChange",
      "getSelectedItemID", "getSelectedItemIndex",
      "getItemWidth",
      "getItemHeight",
      "getContent"
    };

    #region IRibbon callbacks
    public string RibbonCallback_getTitle(IRibbonControl control)
    {
      return PassThroughCallback<string>("getTitle", control);
    }

    public Drawing.Bitmap RibbonCallback_getImage(IRibbonControl control)
    {
      return PassThroughCallback<Drawing.Bitmap>("getImage", control);
    }

    /// <summary>
    /// A control whose route cannot be resolved gets false here and shows disabled.
    /// </summary>
    public bool RibbonCallback_getEnabled(IRibbonControl control)
    {
      return PassThroughCallback<bool>("getEnabled", control);
    }

    /// <summary>
    /// Likewise false hides a control whose route is not found.
    /// </summary>
    public bool RibbonCallback_getVisible(IRibbonControl control)
    {
      return PassThroughCallback<bool>("getVisible", control);
    }

    public string RibbonCallback_getLabel(IRibbonControl control)
    {
      return PassThroughCallback<string>("getLabel", control);
    }

    public string RibbonCallback_getKeyTip(IRibbonControl control)
    {
      return PassThroughCallback<string>("getKeyTip", control);
    }

    public string RibbonCallback_getScreenTip(IRibbonControl control)
    {
      return PassThroughCallback<string>("getScreenTip", control);
    }

    public string RibbonCallback_getSuperTip(IRibbonControl control)
    {
      return PassThroughCallback<string>("getSuperTip", control);
    }

    public string RibbonCallback_getDescription(IRibbonControl control)
    {
      return PassThroughCallback<string>("getDescription", control);
    }

    public bool RibbonCallback_getShowLabel(IRibbonControl control)
    {
      return PassThroughCallback<bool>("getShowLabel", control);
    }

    public bool RibbonCallback_getShowImage(IRibbonControl control)
    {
      return PassThroughCallback<bool>("getShowImage", control);
    }

    public void RibbonCallback_onAction(IRibbonControl control)
    {
      PassThroughVoidCallback("onAction", control);
    }

    /// <summary>
    /// Same route as the single-argument onAction; cancelDefault is left unchanged.
    /// </summary>
    public void RibbonCallback_onAction(IRibbonControl control, ref bool cancelDefault)
    {
      PassThroughVoidCallback("onAction", control);
    }

    /// <summary>
    /// The pressed state is passed on, so the provider method must take (IRibbonControl, Boolean).
    /// </summary>
    public void RibbonCallback_onAction_toggleButton(IRibbonControl control, bool checkBoxChecked)
    {
      PassThroughVoidCallback("onAction", control, checkBoxChecked);
    }

    public string RibbonCallback_getContent(IRibbonControl control)
    {
      var content = PassThroughCallback<string>("getContent", control);
      RibbonDelegateRoutes routes;
      // Non-empty content means PassThroughCallback already found routes for this tag, so
      // GetControlKey is not handed a null tag here.
      if (string.IsNullOrEmpty(content) || !mrCallRoutes.TryGetValue(GetControlKey(control.Tag), out routes))
      {
        return content;
      }

      // The host calls the callbacks of dynamic content on this service too, so they are
      // rerouted to the provider like those of the provider's ribbon XML.
      var contentDoc = XDocument.Parse(content);
      // The menu's own controls get fresh keys and routes, all mapped to the provider that
      // produced the content.
      ReconcileRibbonProvider(routes.RibbonProvider, contentDoc);
      return contentDoc.ToString(SaveOptions.DisableFormatting);
    }


    /// <summary>
    /// The default when unrouted is RibbonControlSizeRegular, the first enum value.
    /// </summary>
    public RibbonControlSize RibbonCallback_getSize(IRibbonControl control)
    {
      return PassThroughCallback<RibbonControlSize>("getSize", control);
    }

    /// <summary>
    /// 0 when unrouted, so a gallery or list shows no items.
    /// </summary>
    public int RibbonCallback_getItemCount(IRibbonControl control)
    {
      return PassThroughCallback<int>("getItemCount", control);
    }

    /// <summary>
    /// The index is boxed as an int, so the provider method must take (IRibbonControl, Int32).
    /// </summary>
    public string RibbonCallback_getItemLabel(IRibbonControl control, int index)
    {
      return PassThroughCallback<string>("getItemLabel", control, index);
    }

    public string RibbonCallback_getItemScreenTip(IRibbonControl control, int index)
    {
      return PassThroughCallback<string>("getItemScreenTip", control, index);
    }

    public string RibbonCallback_getItemSuperTip(IRibbonControl control, int index)
    {
      return PassThroughCallback<string>("getItemSuperTip", control, index);
    }
    
    /// <summary>
    /// Item images are returned as IPictureDisp, unlike getImage, which returns a Bitmap.
    /// </summary>
    public Stdole.IPictureDisp RibbonCallback_getItemImage(IRibbonControl control, int index)
    {
      return PassThroughCallback<Stdole.IPictureDisp>("getItemImage", control, index);
    }

    public string RibbonCallback_getItemID(IRibbonControl control, int index)
    {
      return PassThroughCallback<string>("getItemID", control, index);
    }

    public string RibbonCallback_getItemContent(IRibbonControl control, int index)
    {
      return PassThroughCallback<string>("getItemContent", control, index);
    }


    

    public bool RibbonCallback_getPressed(IRibbonControl control)
    {
      return PassThroughCallback<bool>("getPressed", control);
    }

    public string RibbonCallback_getText(IRibbonControl control)
    {
      return PassThroughCallback<string>("getText", control);
    }

    /// <summary>
    /// The entered text is passed on, so the provider method must take (IRibbonControl, String).
    /// </summary>
    public void RibbonCallback_onChange(IRibbonControl control, string text)
    {
      PassThroughVoidCallback("onChange", control, text);
    }

    public string RibbonCallback_getSelectedItemID(IRibbonControl control)
    {
      return PassThroughCallback<string>("getSelectedItemID", control);
    }

    public int RibbonCallback_getSelectedItemIndex(IRibbonControl control)
    {
      // 0 when unrouted, which selects the first item.
      return PassThroughCallback<int>("getSelectedItemIndex", control);
    }


    public int RibbonCallback_getItemWidth(IRibbonControl control)
    {
      return PassThroughCallback<int>("getItemWidth", control);
    }

    public int RibbonCallback_getItemHeight(IRibbonControl control)
    {
      return PassThroughCallback<int>("getItemHeight", control);
    }
    #endregion
  }
}
