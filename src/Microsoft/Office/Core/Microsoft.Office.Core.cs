/*
 * Declares the Office ribbon COM types the service uses: the control size enum, the control passed
 * to callbacks, the extensibility interface whose GetCustomUI returns ribbon XML, and IRibbonUI,
 * whose Invalidate makes Office query callbacks again. TypeIdentifier with the Office GUIDs makes
 * these local declarations equivalent at runtime to the Office types.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{

  [TypeIdentifier("2df8d04c-5bfa-101b-bde5-00aa0044de52", "Microsoft.Office.Core.RibbonControlSize")]
  public enum RibbonControlSize
  {
    /// <summary>
    /// Value 0, and so the result a size callback yields when no route is found.
    /// </summary>
    RibbonControlSizeRegular,
    RibbonControlSizeLarge
  }

  [ComImport, Guid("000C0395-0000-0000-C000-000000000046"), TypeIdentifier]
  public interface IRibbonControl
  {
    [DispId(1)]
    string Id { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(1)] [return: MarshalAs(UnmanagedType.BStr)]
        get; }
    [DispId(2)]
    object Context { [return: MarshalAs(UnmanagedType.IDispatch)] [DispId(2), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        get; }
    /// <summary>
    /// Returns the tag attribute as it appears in the served XML, so a rerouted control reports
    /// "K$save" rather than "save".
    /// </summary>
    [DispId(3)]
    string Tag { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] [DispId(3)]
        get; }
  }

  [ComImport, Guid("000C0396-0000-0000-C000-000000000046"), TypeIdentifier]
  public interface IRibbonExtensibility
  {
    [return: MarshalAs(UnmanagedType.BStr)]
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(1)]
    string GetCustomUI([MarshalAs(UnmanagedType.BStr), In] string RibbonID);
  }

  [ComImport, Guid("000C03A7-0000-0000-C000-000000000046"), TypeIdentifier]
  public interface IRibbonUI
  {
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(1)]
    void Invalidate();
  }
}
