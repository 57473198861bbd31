using System;
using System.Threading;
using System.Windows.Forms;

namespace Jalvefen.SlickSchedule.Common.Interop
{
	/// <summary>
	/// Raises ClipboardUpdate when the clipboard's text changes. The clipboard is polled on a
	/// background thread started with the first subscriber, so no window messages or user32 calls
	/// are needed.
	/// </summary>
	public static class ClipboardNotification
	{
		private static readonly TimeSpan PollInterval = TimeSpan.FromMilliseconds(250);
		private static readonly object SyncRoot = new object();
		private static EventHandler clipboardUpdate;
		private static Thread pollThread;

		public static event EventHandler ClipboardUpdate
		{
			add
			{
				lock (SyncRoot)
				{
					clipboardUpdate += value;
					if (pollThread == null)
					{
						pollThread = new Thread(Poll) { IsBackground = true, Name = "ClipboardNotification" };
						pollThread.SetApartmentState(ApartmentState.STA);
						pollThread.Start();
					}
				}
			}
			remove
			{
				lock (SyncRoot)
				{
					clipboardUpdate -= value;
				}
			}
		}

		private static void Poll()
		{
			string lastText = null;
			bool first = true;
			while (true)
			{
				string text;
				try
				{
					text = Clipboard.ContainsText() ? Clipboard.GetText() : null;
				}
				catch (Exception)
				{
					// The clipboard may be held by another program; the next poll reads it again.
					Thread.Sleep(PollInterval);
					continue;
				}
				if (first)
				{
					first = false;
					lastText = text;
				}
				else if (text != lastText)
				{
					lastText = text;
					EventHandler handlers;
					lock (SyncRoot)
					{
						handlers = clipboardUpdate;
					}
					handlers?.Invoke(null, EventArgs.Empty);
				}
				Thread.Sleep(PollInterval);
			}
		}
	}
}
