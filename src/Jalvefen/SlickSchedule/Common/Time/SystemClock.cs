/*
 * IClock that reads the system clock on every property access.
 */
using System;

namespace Jalvefen.SlickSchedule.Common.Time
{
	public class SystemClock : IClock
	{
		public DateTime Now => DateTime.Now;

		public DateTime UtcNow => DateTime.UtcNow;
	}
}
