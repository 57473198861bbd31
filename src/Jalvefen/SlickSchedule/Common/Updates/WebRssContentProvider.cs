using System.Net;
using Jalvefen.SlickSchedule.Common.Settings;

namespace Jalvefen.SlickSchedule.Common.Updates
{
	/// <summary>
	/// Fetches the update feed from the URL in SlickScheduleSettings.UpdateFeedUrl.
	/// </summary>
	public class WebRssContentProvider
	{
		public string GetContent()
		{
			using (var client = new WebClient())
			{
				return client.DownloadString(new SlickScheduleSettings().UpdateFeedUrl);
			}
		}
	}
}
