/*
 * Decides whether to look for a newer release and, if one is found, shows the update prompt
 * through the UI host. The synchronous check does the work, and the async variant only runs it on
 * the thread pool after an optional delay.
 */
using System;
using System.Runtime.Versioning;
using System.Threading.Tasks;
using Jalvefen.SlickSchedule.Common.Runtime;
using Jalvefen.SlickSchedule.Common.Settings;
using Jalvefen.SlickSchedule.Common.UIHost;
using Jalvefen.SlickSchedule.Common.Updates;

namespace Jalvefen.Outlook.Modules.Common.Updates
{
	public class UpdateService : IUpdateService
	{
		private IUIHost m_uiHost;
		private IRuntimeDetails m_runtimeDetails;

		public UpdateService(IUIHost uiHost, IRuntimeDetails runtimeDetails)
		{
			if (uiHost == null) throw new ArgumentNullException("uiHost");
			if (runtimeDetails == null) throw new ArgumentNullException("runtimeDetails");
			m_runtimeDetails = runtimeDetails;
			m_uiHost = uiHost;
		}

		public void CheckForUpdates()
		{
			// Any failure, from fetching the feed to showing the dialog, is swallowed, so a check
			// never raises an error to its caller.
			try
			{
				// Pre-release builds (any non-empty PreReleaseName) and users who turned the
				// setting off are skipped; the setting is read fresh on each call.
				if (string.IsNullOrEmpty(m_runtimeDetails.PreReleaseName) && new SlickScheduleSettings().CheckForUpdates)
				{
					var updateChecker = new UpdateChecker(
						m_uiHost.ApplicationVersion,
						new WebRssContentProvider());

					if (updateChecker.IsUpdateAvailable())
					{
						using (var updateForm = new UpdateAvailableForm())
						{
							m_uiHost.ShowDialog(updateForm);
						}
					}
				}
			}
			catch
			{
				// Ignore errors.
			}
		}

		public Task CheckForUpdatesAsync(TimeSpan delay)
		{
			return Task.Run(async () =>
				{
					// A zero or negative delay runs the check at once; since CheckForUpdates
					// catches its own errors, the returned task does not carry them.
					if (delay > TimeSpan.Zero)
					{
						await Task.Delay(delay);
					}

					CheckForUpdates();
				});
		}
	}
}
