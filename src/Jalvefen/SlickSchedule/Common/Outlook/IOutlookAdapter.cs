/*
 * Holds the Outlook Application object, which Initialize supplies; IsInitialized and Initialized
 * report when that has happened.
 */
using System;

namespace Jalvefen.SlickSchedule.Common.Outlook
{
	public interface IOutlookAdapter
	{
		bool IsInitialized { get; }
		Microsoft.Office.Interop.Outlook.Application Application { get; }
		void Initialize(Microsoft.Office.Interop.Outlook.Application outlookApplication);
		event EventHandler<OutlookInitializedEventArgs> Initialized;
	}
}
