// The Outlook host stand-in (neither Outlook nor the VSTO runtime is served). It does the host's
// part and no more: it loads ThisAddIn as VSTO does, then reads commands on standard input:
//   ui RIBBONID                          prints the ribbon XML
//   click RIBBONID CONTROLID [ITEM]      calls the control's onAction
//   get RIBBONID CONTROLID ATTRIBUTE [ITEM]  calls a get callback (getEnabled, getContent, getImage)
//   select N,...   clipboard TEXT   options   quit
// ITEM is the number of a mail or item (as printed); the control is then in an inspector on it,
// else in the explorer with its selection.
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Jalvefen.SlickSchedule.AddIn;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Tools;
using Microsoft.Office.Tools.Outlook;
using Microsoft.Office.Tools.Ribbon;
using OutlookApplication = OutlookHost.OutlookApplication;
using Factory = Microsoft.Office.Tools.Outlook.Factory;

namespace OutlookHost
{
  public class Program : Factory, IServiceProvider, CustomTaskPaneCollection, RibbonFactory, PropertyPages
  {
    private readonly OutlookApplication outlook;

    private Program(OutlookApplication outlook)
    {
      this.outlook = outlook;
    }

    [STAThread]
    public static int Main(string[] args)
    {
      var outlook = OutlookApplication.Load(args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mailbox.xml"));
      OutlookAddInBase addIn;
      try
      {
        addIn = CreateAddIn(new Program(outlook));
      }
      catch (System.Exception e)
      {
        Console.WriteLine("ThisAddIn cannot load here: " + e.GetBaseException().Message);
        return 1;
      }
      addIn.Load();
      var ribbon = new RibbonHost(typeof(OutlookAddInBase).GetMethod("GetRibbonExtensibility").Invoke(addIn, null));
      addIn.Start();
      var explorer = outlook.HostExplorers.List[0];
      for (var line = Console.ReadLine(); line != null && line.Trim() != "quit"; line = Console.ReadLine())
      {
        var words = line.Trim().Split(new[] { ' ' }, 2);
        var rest = words.Length > 1 ? words[1] : "";
        var parts = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        try
        {
          switch (words[0])
          {
            case "ui":
              Console.WriteLine(ribbon.GetCustomUI(rest));
              break;
            case "click":
            case "get":
              var item = words[0] == "click" ? parts.ElementAtOrDefault(2) : parts.ElementAtOrDefault(3);
              var context = item == null ? explorer : outlook.HostInspectors.Open(outlook.Items[int.Parse(item) - 1]);
              var result = ribbon.Call(parts[0], parts[1], words[0] == "click" ? "onAction" : parts[2], context);
              Console.WriteLine(result ?? (words[0] == "get" ? "(null)" : "done"));
              break;
            case "select":
              ((HostExplorer)ComProxy.Target(explorer)).Selection = new HostSelection(rest.Split(',').Select(n => outlook.Items[int.Parse(n) - 1]));
              ComProxy.Raise(explorer, "SelectionChange");
              break;
            case "clipboard":
              Clipboard.SetText(rest);
              break;
            case "options":
              outlook.RaiseOptionsPagesAdd(new Program(outlook));
              break;
            case "":
              break;
            default:
              Console.WriteLine("Unknown command: " + words[0]);
              break;
          }
        }
        catch (System.Exception e)
        {
          Console.WriteLine("Error: " + e.GetBaseException().Message);
        }
      }
      outlook.RaiseQuit();
      addIn.Stop();
      return 0;
    }

    /// <summary>Kept apart: the runtime refuses ThisAddIn where its window types don't load.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static OutlookAddInBase CreateAddIn(Program host)
    {
      return new ThisAddIn(host, host);
    }

    public object GetService(Type serviceType)
    {
      return serviceType == typeof(Microsoft.Office.Interop.Outlook.Application) ? outlook : null;
    }

    public CustomTaskPaneCollection CreateCustomTaskPaneCollection(object hostContext, object hostItemProvider, string primaryCookie, string identifier, object containerComponent)
    {
      return this;
    }

    public RibbonFactory GetRibbonFactory()
    {
      return this;
    }

    public void BeginInit() { }
    public void EndInit() { }
    public void Dispose() { }

    /// <summary>Shows an options page in a window with an Apply button.</summary>
    public void Add(object Page, string Title)
    {
      var form = new Form { Text = "Options " + Title };
      var apply = new Button { Text = "Apply", Dock = DockStyle.Bottom };
      apply.Click += (s, e) => ((PropertyPage)Page).Apply();
      ((Control)Page).Dock = DockStyle.Fill;
      form.Controls.Add((Control)Page);
      form.Controls.Add(apply);
      form.ShowDialog();
    }
  }
}
