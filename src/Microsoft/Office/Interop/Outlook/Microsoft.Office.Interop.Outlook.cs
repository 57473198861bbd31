/*
 * Declares the part of Outlook's explorer event interfaces that the service subscribes to: the
 * event-source interface with SelectionChange, Close and InlineResponse events, their delegate
 * types, and the dispatch sink interface Outlook calls by DispId. ComEventInterface ties the event
 * interface to that sink. Adding a handler through ExplorerEvents_10_Event therefore sets up the
 * COM connection point, and Outlook's calls on the sink raise the matching .NET event.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
  [ComImport, Guid("00062FFF-0000-0000-C000-000000000046"), ComEventInterface(typeof(ExplorerEvents_10), typeof(ExplorerEvents_10)), TypeIdentifier("00062fff-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Outlook.ExplorerEvents_10_Event")]
  public interface ExplorerEvents_10_Event
  {
    event ExplorerEvents_10_SelectionChangeEventHandler SelectionChange;
    event ExplorerEvents_10_CloseEventHandler Close;
    event ExplorerEvents_10_InlineResponseEventHandler InlineResponse;
  }
}

namespace Microsoft.Office.Interop.Outlook
{
  [TypeIdentifier("00062fff-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Outlook.ExplorerEvents_10_SelectionChangeEventHandler")]
  public delegate void ExplorerEvents_10_SelectionChangeEventHandler();
}

namespace Microsoft.Office.Interop.Outlook
{
  [TypeIdentifier("00062fff-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Outlook.ExplorerEvents_10_CloseEventHandler")]
  public delegate void ExplorerEvents_10_CloseEventHandler();
}

namespace Microsoft.Office.Interop.Outlook
{
  /// <summary>
  /// Item arrives as an IDispatch object; the service casts it with as Inspector, which yields null
  /// for any other type.
  /// </summary>
  [TypeIdentifier("00062fff-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Outlook.ExplorerEvents_10_InlineResponseEventHandler")]
  public delegate void ExplorerEvents_10_InlineResponseEventHandler([MarshalAs(UnmanagedType.IDispatch)] object Item);
}

namespace Microsoft.Office.Interop.Outlook
{
  [ComImport, Guid("0006300F-0000-0000-C000-000000000046"), TypeIdentifier, InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
  public interface ExplorerEvents_10
  {
    /// <summary>
    /// These DispIds decide which sink method each of Outlook's event calls reaches, so they must
    /// match Outlook's own numbers.
    /// </summary>
    [DispId(61447), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void SelectionChange();
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(61448)]
    void Close();
    /// <summary>
    /// PreserveSig keeps the method's COM signature as declared instead of the runtime converting
    /// it to an HRESULT-returning form.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(64658)]
    void InlineResponse([MarshalAs(UnmanagedType.IDispatch)] object Item);
  }
}
