using System;
using System.Collections.Generic;
using System.IO;

namespace Jalvefen.SlickSchedule.Common.Platform
{
	public class WindowsFileSystem : IFileSystem
	{
		/// <summary>
		/// Keeps the watchers alive for as long as this file system is.
		/// </summary>
		private readonly List<FileSystemWatcher> m_watchers = new List<FileSystemWatcher>();

		public bool FileExists(string path) => File.Exists(path);

		public Stream OpenRead(string path) => File.OpenRead(path);

		/// <summary>
		/// Replaces the whole file, so shorter content leaves nothing of the old behind.
		/// </summary>
		public Stream OpenWrite(string path) => File.Create(path);

		public bool DirectoryExists(string path) => Directory.Exists(path);

		public void CreateDirectory(string path) => Directory.CreateDirectory(path);

		public void MonitorFileChanges(string path, EventHandler handler)
		{
			var fullPath = Path.GetFullPath(path);
			var watcher = new FileSystemWatcher(Path.GetDirectoryName(fullPath), Path.GetFileName(fullPath));
			watcher.NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.Size | NotifyFilters.FileName;
			FileSystemEventHandler changed = (sender, e) => handler(this, EventArgs.Empty);
			watcher.Changed += changed;
			watcher.Created += changed;
			watcher.Renamed += (sender, e) => handler(this, EventArgs.Empty);
			lock (m_watchers)
			{
				m_watchers.Add(watcher);
			}
			watcher.EnableRaisingEvents = true;
		}
	}
}
