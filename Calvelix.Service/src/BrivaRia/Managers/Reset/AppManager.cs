/*
 * Stops every running process with a given name and starts a process by name. Before stopping
 * anything, AppShutdown signals a fixed named system event through goToEvent and, if the event
 * exists, waits a second. Any kill failure is logged and rethrown as a DiagnosticsException.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading;
using NLog;
using BrivaRia.Exceptions;

namespace BrivaRia.Managers.Reset
{
	public class AppManager
	{
		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		public void AppShutdown(string appName)
		{
			// The event name is fixed, so appName only selects which processes get killed.
			string eventName = "Calvelix-Client-Window";

			goToEvent(eventName);

			// An empty result leaves the loop with nothing to do, and no error is raised.
			Process[] appList = Process.GetProcessesByName(appName);
			foreach (var app in appList)
			{
				try
				{
					app.Kill();
				}
				catch (InvalidOperationException e)
				{
					Logger.Error(e, "Cant close nonexistent app: " + appName);
					// Rethrowing ends the loop, so any processes later in the array keep running.
					throw new DiagnosticsException("Exception while closing app", e);
				}
				catch (Win32Exception e)
				{
					Logger.Error(e, "Cant close nonexistent app: " + appName +
									". Confirm that the operating system specified by the the OperatingSystem property of the StartInfo is Windows NT or later.");
					throw new DiagnosticsException("Exception while closing app", e);
				}
			}
		}

		public void AppStart(string appName)
		{
			Process.Start(appName);
			Logger.Info("App started: " + appName);
		}

		private void goToEvent(string eventName)
		{
			try
			{
				// A missing event throws WaitHandleCannotBeOpenedException, which returns at once
				// and skips the one-second pause.
				var waitEvent = EventWaitHandle.OpenExisting(eventName);
				waitEvent.Set();
				Thread.Sleep(1000);
			}
			catch (WaitHandleCannotBeOpenedException)
			{
				return;
			}
			catch (IOException ex)
			{
				// Open or access failures are only logged, so AppShutdown still goes on to kill
				// the processes.
				Logger.Warn(ex, "Failed to execute tray app commands");
			}
			catch (UnauthorizedAccessException ex)
			{
				Logger.Warn(ex, "Failed to execute tray app commands");
			}
		}
	}
}
