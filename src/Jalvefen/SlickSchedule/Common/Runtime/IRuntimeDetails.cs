/*
 * Read-only facts about the operating system, process, machine, user and running add-in version.
 */
using System;

namespace Jalvefen.SlickSchedule.Common.Runtime
{
	public interface IRuntimeDetails
	{
		bool Is64BitOS { get; }
		bool Is64BitProcess { get; }
		string MachineName { get; }
		long MemoryWorkingSet { get; }
		string OSVersion { get; }
		string User { get; }
		Version Version { get; }
		string PreReleaseName { get; }
	}
}
