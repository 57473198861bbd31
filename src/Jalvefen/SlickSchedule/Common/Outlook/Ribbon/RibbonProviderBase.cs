using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace Jalvefen.SlickSchedule.Common.Outlook.Ribbon
{
	/// <summary>
	/// A module's share of the ribbon: maps ribbon ids to customUI XML files embedded beside the
	/// provider's type, and registers itself with the ribbon service when created.
	/// </summary>
	public abstract class RibbonProviderBase
	{
		private readonly Dictionary<string, string> m_ribbonFiles;

		protected RibbonProviderBase(IRibbonService ribbonService, Dictionary<string, string> ribbonFiles)
		{
			if (ribbonService == null) throw new ArgumentNullException(nameof(ribbonService));
			if (ribbonFiles == null) throw new ArgumentNullException(nameof(ribbonFiles));
			m_ribbonFiles = ribbonFiles;
			ribbonService.RegisterRibbonProvider(this);
		}

		public bool CanProvideRibbon(string ribbonId)
		{
			return m_ribbonFiles.ContainsKey(ribbonId);
		}

		public string GetCustomUI(string ribbonId)
		{
			var fileName = m_ribbonFiles[ribbonId];
			using (var stream = GetType().Assembly.GetManifestResourceStream(GetType(), fileName))
			{
				if (stream == null)
				{
					throw new InvalidOperationException(string.Format("Unable to load embedded ribbon resource {0}.", fileName));
				}
				using (var reader = new StreamReader(stream))
				{
					return reader.ReadToEnd();
				}
			}
		}

		public abstract bool CanProvideImage(string imageName);

		public abstract Bitmap GetRibbonImage(string imageName);
	}
}
