using System.Configuration;

namespace Jalvefen.SlickSchedule.Common.Settings
{
	/// <summary>
	/// The user's add-in settings. Setting a value saves it, so the next instance reads it back.
	/// </summary>
	public class SlickScheduleSettings : ApplicationSettingsBase
	{
		[UserScopedSetting]
		[DefaultSettingValue("True")]
		public bool CheckForUpdates
		{
			get { return (bool)this["CheckForUpdates"]; }
			set
			{
				this["CheckForUpdates"] = value;
				Save();
			}
		}

		/// <summary>
		/// Where the update feed (RSS) is read from; any URL WebClient reads, file:// included.
		/// </summary>
		[UserScopedSetting]
		[DefaultSettingValue("http://www.product-updates.example/feed.rss")]
		public string UpdateFeedUrl
		{
			get { return (string)this["UpdateFeedUrl"]; }
			set
			{
				this["UpdateFeedUrl"] = value;
				Save();
			}
		}
	}
}
