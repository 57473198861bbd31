using Prism.Events;

namespace Jalvefen.SlickSchedule.Common.Events
{
	/// <summary>
	/// Published when the add-in shuts down; the payload says who shut it down.
	/// </summary>
	public class ShutdownEvent : PubSubEvent<string>
	{
	}
}
