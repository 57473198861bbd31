/*
 * Contract that returns an ILogger for a given name.
 */
namespace Jalvefen.SlickSchedule.Common.Logging
{
	public interface ILoggingService
	{
		ILogger GetLogger(string name);
	}
}
