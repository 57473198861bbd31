// Stand-in for the VSTO runtime types the add-in's generated code uses (Microsoft.Office.Tools.*,
// Microsoft.VisualStudio.Tools.Applications.Runtime). The host that loads the add-in (stubs/OutlookHost)
// drives OutlookAddInBase through its public entry points, in the order Office does: Load, then
// GetRibbonExtensibility, then Start; Stop on shutdown. Only the members the add-in calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Microsoft.VisualStudio.Tools.Applications.Runtime
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class StartupObjectAttribute : Attribute
  {
    public StartupObjectAttribute(int index) { Index = index; }

    public int Index { get; }
  }
}

namespace Microsoft.Office.Tools
{
  public interface Factory
  {
    CustomTaskPaneCollection CreateCustomTaskPaneCollection(object hostContext, object hostItemProvider, string primaryCookie, string identifier, object containerComponent);
  }

  public interface CustomTaskPaneCollection : ISupportInitialize, IDisposable { }

  /// <summary>The cache of data members that a document-level host keeps; an Outlook host has none.</summary>
  public interface CachedDataHost
  {
    bool IsCacheInitialized { get; }
    void FillCachedData(object hostItem);
    void StartCaching(object hostItem, string memberName);
    void StopCaching(object hostItem, string memberName);
    bool IsCached(object hostItem, string memberName);
    bool NeedsFill(object hostItem, string memberName);
  }
}

namespace Microsoft.Office.Tools.Ribbon
{
  public interface RibbonFactory { }

  public abstract class RibbonCollectionBase
  {
    protected RibbonCollectionBase(RibbonFactory factory)
    {
      Factory = factory;
    }

    protected RibbonFactory Factory { get; }

    /// <summary>The add-in has no designer ribbons, so every window shares this one collection.</summary>
    protected T GetRibbonContextCollection<T>(object context) where T : RibbonCollectionBase
    {
      return this as T;
    }
  }
}

namespace Microsoft.Office.Tools.Outlook
{
  public interface Factory : Microsoft.Office.Tools.Factory
  {
    Microsoft.Office.Tools.Ribbon.RibbonFactory GetRibbonFactory();
  }

  public interface IFormRegion { }

  public abstract class FormRegionCollectionBase
  {
    protected FormRegionCollectionBase(IList<IFormRegion> formRegions)
    {
      FormRegions = formRegions;
    }

    protected IList<IFormRegion> FormRegions { get; }
  }

  public abstract class OutlookAddInBase : ISupportInitialize
  {
    private readonly IServiceProvider serviceProvider;

    protected OutlookAddInBase(Factory factory, IServiceProvider serviceProvider, string primaryCookie, string identifier)
    {
      this.serviceProvider = serviceProvider;
    }

    public event EventHandler Startup;

    public event EventHandler Shutdown;

    protected Microsoft.Office.Tools.CachedDataHost DataHost => serviceProvider.GetService(typeof(Microsoft.Office.Tools.CachedDataHost)) as Microsoft.Office.Tools.CachedDataHost;

    /// <summary>The host loads the add-in: host items, controls and data bindings.</summary>
    public void Load()
    {
      Initialize();
      InitializeDataBindings();
    }

    /// <summary>The host asks for the ribbon before the add-in starts.</summary>
    public Microsoft.Office.Core.IRibbonExtensibility GetRibbonExtensibility()
    {
      return CreateRibbonExtensibilityObject();
    }

    public void Start()
    {
      FinishInitialization();
    }

    public void Stop()
    {
      OnShutdown();
    }

    public void BeginInit() { }

    public void EndInit() { }

    public IList<IFormRegion> GetFormRegions()
    {
      return new List<IFormRegion>();
    }

    public FormRegionCollectionBase GetFormRegions(object windowContext, Type collectionType)
    {
      return (FormRegionCollectionBase)Activator.CreateInstance(collectionType, GetFormRegions());
    }

    protected virtual void Initialize() { }

    protected virtual void FinishInitialization() { }

    protected virtual void InitializeDataBindings() { }

    protected virtual Microsoft.Office.Core.IRibbonExtensibility CreateRibbonExtensibilityObject()
    {
      return null;
    }

    protected T GetHostItem<T>(Type type, string primaryCookie)
    {
      return (T)serviceProvider.GetService(type);
    }

    protected virtual void OnStartup()
    {
      Startup?.Invoke(this, EventArgs.Empty);
    }

    protected virtual void OnShutdown()
    {
      Shutdown?.Invoke(this, EventArgs.Empty);
    }
  }
}
