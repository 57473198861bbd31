/*
 * Starts update checks, either at once or asynchronously after a given delay.
 */
using System;
using System.Threading.Tasks;

namespace Jalvefen.SlickSchedule.Common.Updates
{
	public interface IUpdateService
	{
		void CheckForUpdates();
		Task CheckForUpdatesAsync(TimeSpan delay);
	}
}
