/*
 * Collects RibbonProviderBase instances, which register themselves from their constructors, and
 * supplies Office's IRibbonExtensibility object.
 */
using Microsoft.Office.Core;

namespace Jalvefen.SlickSchedule.Common.Outlook.Ribbon
{
	public interface IRibbonService
	{
		IRibbonExtensibility GetExtensibilityObject();
		void RegisterRibbonProvider(RibbonProviderBase provider);
		void RefreshAllRibbons();
	}
}
