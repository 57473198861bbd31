/*
 * File and directory access behind an interface, implemented by WindowsFileSystem;
 * MonitorFileChanges calls the handler when the file at the path changes.
 */
using System;
using System.IO;

namespace Jalvefen.SlickSchedule.Common.Platform
{
	public interface IFileSystem
	{
		bool FileExists(string path);
		Stream OpenRead(string path);
		Stream OpenWrite(string path);
		bool DirectoryExists(string path);
		void CreateDirectory(string path);
		void MonitorFileChanges(string path, EventHandler handler);
	}
}
