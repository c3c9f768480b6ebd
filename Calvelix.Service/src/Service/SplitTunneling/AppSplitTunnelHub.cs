/*
 * Exposes SignalR hub calls that switch per-application split tunneling on or off through a driver
 * and publish each resulting driver status through the event aggregator. In reverse mode, the
 * requested apps are inverted against shortcut files found under the Program Files folders of
 * fixed drives. That scan walks directories depth-first, skips some paths, and reads files in
 * parallel under a 90-second cancellation. Its result is cached in a list shared across calls and
 * guarded by a lock.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNet.SignalR.Hubs;
using NLog;
using Calvelix.Domain.Hubs;
using Calvelix.Infrastructure.Communication.SignalR;
using Calvelix.Messaging;
using Calvelix.ServiceContracts.SplitTunneling;
using Calvelix.Service.Hubs;

namespace Calvelix.Service.SplitTunneling
{
	[HubName("AppSplitTunnelHub")]
	public class AppSplitTunnelHub : VpnBaseHub<IAppSplitTunnelHubClient>, IAppSplitTunnelHub
	{
		private readonly IAppSplitTunnelDriver _splitTunnel;
		private readonly List<string> _preInstalledApps = new List<string>();
		private readonly string[] _programFolders = {"Program Files", "Program Files (x86)"};
		private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

		public AppSplitTunnelHub(IEventAggregator eventAggregator, IConnectionTracker connectionTracker, IAppSplitTunnelDriver splitTunnel)
			: base(eventAggregator, connectionTracker)
		{
			_splitTunnel = splitTunnel;
		}

		public async Task EnableAppSplitTunnel(string[] apps, bool isReverse)
		{
			if (isReverse)
			{
				GetPreInstallApps();
				// Keeps every discovered shortcut not requested; for example, found {a,b,c} with
				// apps {b} gives {a,c}.
				apps = _preInstalledApps.Except(apps).ToArray();
			}

			// An empty list, whether passed in or left after inversion, disables the driver
			// instead.
			if (apps.Length == 0)
			{
				await DisableAppSplitTunnel();
			}
			else
			{
				var driveStatus = await _splitTunnel.EnableAppSplitTunneling(apps);
				// A driver status of 0 is reported as enabled.
				await EventAggregator.PublishAsync(new AppSplitTunnelStatusChanged(driveStatus == 0, driveStatus));
			}
		}

		public async Task DisableAppSplitTunnel()
		{
			var driveStatus = await _splitTunnel.DisableAppSplitTunneling();
			// Here the first argument is true only for a nonzero status.
			await EventAggregator.PublishAsync(new AppSplitTunnelStatusChanged(driveStatus != 0, driveStatus));
		}

		public async Task StopDriver()
		{
			var driveStatus = await _splitTunnel.StopDriver();
			await EventAggregator.PublishAsync(new AppSplitTunnelStatusChanged(driveStatus != 0, driveStatus));
		}

		private static bool IsNotInstalledApps(string path)
		{
			// Plain substring checks, so any path containing "Windows" anywhere is dropped, and
			// its subtree is never visited.
			return path.Contains($@"Application Data\AArch64") ||
			       path.Contains($@"Application Data\Microsoft Documents Setup") ||
			       path.Contains($@"Application Data\Adobe\Installers") ||
			       path.Contains($@"Application Data\WinAFLicensing") ||
			       path.Contains("Windows");
		}

		private void GetPreInstallApps()
		{
			lock (_preInstalledApps)
			{
				// An empty scan leaves the list empty, so the next reverse call scans again.
				if (_preInstalledApps.Any())
					return;

				_preInstalledApps.AddRange(SearchPreInstallApps());
			}
		}

		private IEnumerable<string> SearchPreInstallApps()
		{
			using (var tokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(90)))
			{
				// ToArray forces the query inside the using block, while the token source still
				// exists.
				return GetProgramFolderPaths()
					.SelectMany(SubDirAndParent)
					.AsParallel()
					.WithExecutionMode(ParallelExecutionMode.ForceParallelism)
					.WithCancellation(tokenSource.Token)
					.SelectMany(GetFiles).ToArray();
			}
		}

		private IEnumerable<string> SubDirAndParent(string init)
		{
			// The stack gives depth-first order, and each directory is yielded before its children
			// are read.
			var res = new Stack<string>();
			res.Push(init);

			while (res.Count > 0)
			{
				var subDir = res.Pop();
				yield return subDir;

				foreach (var directory in GetSubDirectories(subDir))
				{
					res.Push(directory);
				}
			}
		}

		private static IEnumerable<string> GetSubDirectories(string path)
		{
			try
			{
				return Directory.GetDirectories(path).Where(dir => !IsNotInstalledApps(dir));
			}
			catch (Exception exception)
			{
				Logger.Info(exception, exception.Message);
				// An unreadable directory is logged and treated as having no children.
				return Array.Empty<string>();
			}
		}

		private static IEnumerable<string> GetFiles(string path)
		{
			try
			{
				// Only this directory's own shortcuts are read, because SubDirAndParent supplies
				// every subdirectory separately.
				return Directory.GetFiles(path, "*.lnk");
			}
			catch (Exception exception)
			{
				Logger.Info(exception, exception.Message);
				return Array.Empty<string>();
			}
		}

		private IEnumerable<string> GetProgramFolderPaths()
		{
			try
			{
				var paths = new List<string>();
				foreach (var info in DriveInfo.GetDrives().Where(drive => drive.DriveType == DriveType.Fixed))
				{
					paths.AddRange(_programFolders.Select(folder => Path.Combine(info.Name, folder)));
				}

				return paths;
			}
			catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException || exception is ArgumentException)
			{
				Logger.Error(exception, "Failed to enumerate fixed drives");
				// If drive enumeration fails, only the folders on C:\ are searched.
				return _programFolders.Select(folder => Path.Combine(@"C:\", folder)).ToList();
			}
		}
	}
}
