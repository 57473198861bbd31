/*
 * Puts the current time, local and UTC, behind an interface.
 */
using System;

namespace Jalvefen.SlickSchedule.Common.Time
{
	public interface IClock
	{
		DateTime Now { get; }
		DateTime UtcNow { get; }
	}
}
