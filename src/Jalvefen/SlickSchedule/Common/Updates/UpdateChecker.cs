using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Jalvefen.SlickSchedule.Common.Updates
{
	/// <summary>
	/// Reads the update feed (RSS) and tells whether one of its items names a version newer than
	/// the running one, e.g. an item titled "Release 2.1.0".
	/// </summary>
	public class UpdateChecker
	{
		private static readonly Regex VersionRegex = new Regex(@"\d+(\.\d+){1,3}");
		private readonly Version m_currentVersion;
		private readonly WebRssContentProvider m_contentProvider;

		public UpdateChecker(Version currentVersion, WebRssContentProvider contentProvider)
		{
			if (currentVersion == null) throw new ArgumentNullException(nameof(currentVersion));
			if (contentProvider == null) throw new ArgumentNullException(nameof(contentProvider));
			m_currentVersion = currentVersion;
			m_contentProvider = contentProvider;
		}

		public bool IsUpdateAvailable()
		{
			var feed = XDocument.Parse(m_contentProvider.GetContent());
			return feed.Descendants("item")
				.Select(item => VersionRegex.Match((string)item.Element("title") ?? ""))
				.Where(match => match.Success)
				.Any(match => new Version(match.Value) > m_currentVersion);
		}
	}
}
