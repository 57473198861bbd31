using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace Jalvefen.SlickSchedule.Common.Interop
{
	/// <summary>
	/// Gives an Outlook window as the owner of a Windows Forms dialog. The handle is the host
	/// process's main window, read without user32 calls.
	/// </summary>
	public class OfficeWin32Window : IWin32Window
	{
		private readonly object m_window;

		public OfficeWin32Window(object window)
		{
			m_window = window;
		}

		public IntPtr Handle
		{
			get { return Process.GetCurrentProcess().MainWindowHandle; }
		}
	}
}
