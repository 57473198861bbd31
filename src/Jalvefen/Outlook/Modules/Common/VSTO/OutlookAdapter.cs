/*
 * Holds the Outlook application object handed over at startup and announces through Initialized
 * the moment it becomes available. Handlers added after Initialize has run get no call, and
 * IsInitialized and Application report the state instead.
 */
using System;
using Jalvefen.SlickSchedule.Common.Outlook;

namespace Jalvefen.Outlook.Modules.Common.VSTO
{
	using Outlook = Microsoft.Office.Interop.Outlook;

	public class OutlookAdapter :
		IOutlookAdapter
	{
		private bool m_initialized;
		private Outlook.Application m_outlookApplication;

		public bool IsInitialized
		{
			get { return m_initialized; }
		}
	
		public Outlook.Application Application
		{
			get { return m_outlookApplication; }
		}
	
		public void Initialize(Outlook.Application outlookApplication)
		{
			m_outlookApplication = outlookApplication;
			m_initialized = true;
			// Both fields are set before the event fires, so handlers can already read
			// Application.
			this.Initialized?.Invoke(this, new OutlookInitializedEventArgs());
		}
	
		public event EventHandler<OutlookInitializedEventArgs> Initialized;
	}
}
