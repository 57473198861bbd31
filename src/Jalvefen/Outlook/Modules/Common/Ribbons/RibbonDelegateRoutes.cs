using System;
using System.Collections.Concurrent;
using System.Linq;
using Office=Microsoft.Office.Core;
using Jalvefen.SlickSchedule.Common.Outlook.Ribbon;

namespace Jalvefen.Outlook.Modules.Common.Ribbons
{
	/// <summary>
	/// This class stores routing information for ribbon delegates which may be attached to
	/// many different controls.
	/// 
	/// The created object provides a ControlKey which should be defined within the ribbon markup
	/// on a control.  This control override indexx will route that control to the delegate identified
	/// on this class.
	/// </summary>
	public class RibbonDelegateRoutes
	{
		private string m_controlKey;

		private ConcurrentDictionary<String, String> m_routes = new ConcurrentDictionary<String, String>();

		public string ControlKey
		{
			get { return m_controlKey; }
			internal set { m_controlKey = value; }
		}

		private RibbonProviderBase m_ribbonProvider;

		public RibbonProviderBase RibbonProvider
		{
			get { return m_ribbonProvider; }
			set { m_ribbonProvider = value; }
		}

		/// <summary>
		/// Keeps the control's own tag, which a decorator would otherwise hide behind the routing
		/// tag.
		/// </summary>
		private string m_originalControlTag;

		public string OriginalControlTag
		{
			get { return m_originalControlTag; }
			set { m_originalControlTag = value; }
		}
		
		/// <summary>
		/// Create a new object which provides routing information from the Tag to the 
		/// delegate call when invoked.
		/// </summary>
		/// <param name="ribbonProvider">The ribbon provider on which the delegate is defined.</param>
		public RibbonDelegateRoutes(RibbonProviderBase ribbonProvider)
		{
			this.RibbonProvider = ribbonProvider;
			// A fresh GUID per instance keeps each control key unique across route sets.
			this.ControlKey = Guid.NewGuid().ToString();
		}

		/// <summary>
		/// A repeated delegate name replaces its earlier target.
		/// </summary>
		public void AddRoute(string delegateName, string delegateTarget)
		{
			m_routes[delegateName] = delegateTarget;
		}

		/// <summary>
		/// Returns null when no route exists for the name.
		/// </summary>
		public string FindRoute(string delegateName)
		{
			// Checking first and then reading stays valid because entries are replaced but never
			// removed.
			if (m_routes.ContainsKey(delegateName))
			{
				return m_routes[delegateName];
			}

			return null;
		}
}
}
