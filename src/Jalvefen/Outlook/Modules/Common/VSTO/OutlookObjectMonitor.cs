/*
 * Keeps Outlook's Explorers and Inspectors collections, and every open explorer or inspector
 * window, referenced in a locked list once the adapter reports Outlook is ready. New windows
 * reported by the collections are added, and each window leaves the list when its Close event
 * fires. Nothing happens until the adapter raises Initialized, so a monitor created after
 * Initialize has run watches nothing.
 */
using System.Collections.Generic;
using Jalvefen.SlickSchedule.Common.Outlook;

namespace Jalvefen.Outlook.Modules.Common.VSTO
{
	using Outlook = Microsoft.Office.Interop.Outlook;

	public partial class OutlookObjectMonitor
	{
		/// <summary>
		/// Touched from Outlook event callbacks; every add and remove takes a lock on the list
		/// itself.
		/// </summary>
		private List<object> m_outlookObjects;

		public OutlookObjectMonitor(IOutlookAdapter outlookAdapter)
		{
			m_outlookObjects = new List<object>();

			outlookAdapter.Initialized += (sender, e) =>
				{
					// The collections are subscribed before the existing windows are enumerated,
					// so windows opening from here on are picked up through their open events.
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

		private void AddOutlookObject(object obj)
		{
			lock (m_outlookObjects)
			{
				m_outlookObjects.Add(obj);
			}
		}

		private void RemoveOutlookObject(object obj)
		{
			lock (m_outlookObjects)
			{
				// Removing an object that is not in the list does nothing.
				m_outlookObjects.Remove(obj);
			}
		}

		/// <summary>
		/// The collections are watched for new windows; a window is kept until it closes.
		/// </summary>
		private void WatchOutlookObject(object obj)
		{
			// The object is tested against each of the four Outlook types in turn; anything else
			// is neither subscribed nor stored.
			var inspectors = obj as Outlook.Inspectors;
			if (inspectors != null)
			{
				inspectors.NewInspector += OnInspectorOpen;
				AddOutlookObject(inspectors);
			}
			var explorers = obj as Outlook.Explorers;
			if (explorers != null)
			{
				explorers.NewExplorer += OnExplorerOpen;
				AddOutlookObject(explorers);
			}
			var explorer = obj as Outlook.Explorer;
			if (explorer != null)
			{
				((Outlook.ExplorerEvents_10_Event)explorer).Close += () => RemoveOutlookObject(explorer);
				// The Close handler captures this window, so its own reference is what gets
				// removed when it closes.
				AddOutlookObject(explorer);
			}
			var inspector = obj as Outlook.Inspector;
			if (inspector != null)
			{
				((Outlook.InspectorEvents_10_Event)inspector).Close += () => RemoveOutlookObject(inspector);
				AddOutlookObject(inspector);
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
