/*
 * Event data for IOutlookAdapter.Initialized; it carries no values of its own.
 */
using System;

namespace Jalvefen.SlickSchedule.Common.Outlook
{
	public class OutlookInitializedEventArgs : EventArgs
	{
	}
}
