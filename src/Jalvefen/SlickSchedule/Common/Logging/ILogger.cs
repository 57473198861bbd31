/*
 * Logging contract with messages at three levels; errors can also carry their exception.
 */
using System;

namespace Jalvefen.SlickSchedule.Common.Logging
{
	public interface ILogger
	{
		void Debug(string message);
		void Info(string message);
		void Error(string message);
		void Error(Exception ex, string message);
	}
}
