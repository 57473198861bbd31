using System.Collections.Generic;
using Jalvefen.SlickSchedule.Common.Outlook;
using ComumOutlook=Jalvefen.SlickSchedule.Common.Outlook;

namespace Jalvefen.Outlook.Modules.Common.VSTO
{
	using Outlook = Microsoft.Office.Interop.Outlook;

	public partial class OutlookObjectMonitor
	{
		private List<object> m_outlookObjects;

		public OutlookObjectMonitor(IOutlookAdapter outlookAdapter)
		{
			m_outlookObjects = new List<object>();

			// Windows are watched only after the adapter receives the application, since
			// Application is null before then.
			outlookAdapter.Initialized += (sender, e) =>
				{
					// Watching the collections catches windows opened later; the loops below cover
					// windows already open at activation.
					WatchOutlookObject(outlookAdapter.Application.Inspectors);
					WatchOutlookObject(outlookAdapter.Application.Explorers);

					// Setup events for active explorers and inspectors to take into account any
					// that were created before plugin was activated.
					foreach (Outlook.Explorer explorer in outlookAdapter.Application.Explorers)
					{
						WatchOutlookObject(explorer);
					}
					foreach (Outlook.Inspector inspector in outlookAdapter.Application.Inspectors)
					{
						WatchOutlookObject(inspector);
					}
				};
		}

		/// <summary>
		/// Holding a reference in this list keeps the wrapped objects, and any events hooked on
		/// them, alive until removed.
		/// </summary>
		private void AddOutlookObject(object obj)
		{
			// Locked because add and remove may come from different event callbacks.
			lock (m_outlookObjects)
			{
				m_outlookObjects.Add(obj);
			}
		}

		private void RemoveOutlookObject(object obj)
		{
			lock (m_outlookObjects)
			{
				m_outlookObjects.Remove(obj);
			}
		}

		private void OnExplorerOpen(Outlook.Explorer explorer)
		{
			WatchOutlookObject(explorer);
		}

		private void OnInspectorOpen(Outlook.Inspector inspector)
		{
			WatchOutlookObject(inspector);
		}
	}
}
