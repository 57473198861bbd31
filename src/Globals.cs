using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;

[DebuggerNonUserCode()]
[GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "12.0.0.0")]
internal sealed class Globals
{
    private static Jalvefen.SlickSchedule.AddIn.ThisAddIn _thisAddIn;

    private static Microsoft.Office.Tools.Outlook.Factory _factory;

    private static OutlookRibbonCollection _ribbons;

    private static FormRegionCollection _formRegions;

    private Globals()
    {
    }

    internal static Jalvefen.SlickSchedule.AddIn.ThisAddIn ThisAddIn
    {
        get
        {
            return Globals._thisAddIn;
        }
        set
        {
            if ((Globals._thisAddIn == null))
            {
                Globals._thisAddIn = value;
            }
            else
            {
                throw new System.NotSupportedException();
            }
        }
    }

    internal static Microsoft.Office.Tools.Outlook.Factory OutlookFactory
    {
        get
        {
            return Globals._factory;
        }
        set
        {
            if ((Globals._factory == null))
            {
                Globals._factory = value;
            }
            else
            {
                throw new System.NotSupportedException();
            }
        }
    }

    internal static OutlookRibbonCollection Ribbons
    {
        get
        {
            if ((Globals._ribbons == null))
            {
                Globals._ribbons = new OutlookRibbonCollection(Globals._factory.GetRibbonFactory());
            }
            return Globals._ribbons;
        }
    }

    internal static FormRegionCollection FormRegions
    {
        get
        {
            if ((Globals._formRegions == null))
            {
                Globals._formRegions = new FormRegionCollection(Globals.ThisAddIn.GetFormRegions());
            }
            return Globals._formRegions;
        }
    }
}

[DebuggerNonUserCode()]
internal sealed class FormRegionCollection : Microsoft.Office.Tools.Outlook.FormRegionCollectionBase
{
    public FormRegionCollection(System.Collections.Generic.IList<Microsoft.Office.Tools.Outlook.IFormRegion> formRegions) : 
            base(formRegions)
    {
    }

    [System.Runtime.CompilerServices.IndexerName("FormRegion")]
    internal SecondaryFormRegionCollection this[Microsoft.Office.Interop.Outlook.Explorer explorer]
    {
        get
        {
            return ((SecondaryFormRegionCollection)(Globals.ThisAddIn.GetFormRegions(explorer, typeof(SecondaryFormRegionCollection))));
        }
    }

    internal SecondaryFormRegionCollection GetInspectorRegions(Microsoft.Office.Interop.Outlook.Inspector inspector)
    {
        return ((SecondaryFormRegionCollection)(Globals.ThisAddIn.GetFormRegions(inspector, typeof(SecondaryFormRegionCollection))));
    }
}

[DebuggerNonUserCode()]
internal sealed class SecondaryFormRegionCollection : Microsoft.Office.Tools.Outlook.FormRegionCollectionBase
{
    public SecondaryFormRegionCollection(System.Collections.Generic.IList<Microsoft.Office.Tools.Outlook.IFormRegion> formRegions) : 
            base(formRegions)
    {
    }
}
