/*
 * Turns app split tunnelling on and off by running an external adapter tool with command-line
 * arguments. If the tool fails while the split tunnel driver is not running, the driver is started
 * and the tool is run once more, and the final exit code is published in
 * AppSplitTunnelStatusChanged. A private search lists .exe files under both Program Files folders
 * of every fixed drive, filling the _allUserApps cache once under a lock.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Calvelix.Messaging;
using Calvelix.Service.Application.Options;
using Calvelix.Service.SplitTunneling;
using Calvelix.ServiceContracts.SplitTunneling;
using Calvelix.Utilities.SystemProcesses;

namespace Calvelix.ServiceCore.SplitTunneling
{
    /// <summary>Logic to enable/disable app split tunnel.</summary>
    public class AppSplitTunnelHub : IAppSplitTunnelHub
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Cache of found executables, filled once by TryUpdateAllApplications and locked on
        /// itself.
        /// </summary>
        private readonly List<string> _allUserApps = new List<string>();
        private readonly IAppSplitTunnelDriver _splitTunnelDriver;
        /// <summary>
        /// These are relative folder names that are joined to each drive root.
        /// </summary>
        private readonly string[] _directories = new[] { "Program Files (x86)", "Program Files" };
        private readonly IEventAggregator _eventAggregator;
        private readonly IProcessHelper _processHelper;
        private readonly SplitTunnelOptions _splitTunnelOptions;
        private const string EnableSplitTunnelArgumentFormat = "enable {0} {1} \"{2}\" \"{3}\"";
        private const string DisableSplitTunnelArgumentFormat = "disable";
        private const char PathDelimiter = ';';

        public AppSplitTunnelHub(IEventAggregator eventAggregator, IAppSplitTunnelDriver splitTunnelDriver, IProcessHelper processHelper, SplitTunnelOptions splitTunnelOptions )
        {
            _eventAggregator = eventAggregator;
            _splitTunnelDriver = splitTunnelDriver;
            _processHelper = processHelper;
            _splitTunnelOptions = splitTunnelOptions;
        }

        /// <summary>
        ///   Enables app split tunnel for app names.
        /// </summary>
        /// <param name="isReverse">
        ///   Describes the split dissociation type, standard or reverse.
        /// </param>
        public async Task EnableAppSplitTunnel(string mainIp, string tunnelIp, string[] apps,  bool isReverse)
        {
            var splitTunnelArguments = string.Format(CultureInfo.InvariantCulture, EnableSplitTunnelArgumentFormat, mainIp, tunnelIp, string.Join(PathDelimiter, apps), string.Join(PathDelimiter, _splitTunnelOptions.WhiteListedAppPaths));
            if (isReverse)
            {
                // "reverse" is appended as a trailing token, after the quoted path lists.
                splitTunnelArguments = splitTunnelArguments + " reverse";
            }

            int exitCode = await _processHelper.RunProcess(_splitTunnelOptions.AdapterPath, splitTunnelArguments,
                a => _logger.Info(a),
                (a, b) => _logger.Error(a, b));
            // The retry happens only when the first run failed and the driver is down; if the
            // driver is running, a failure is reported without a retry. StartDriver's own result
            // is ignored, and the retry's exit code decides the outcome.
            if (exitCode != 0 && !_splitTunnelDriver.IsDriverRunning())
            {
                await _splitTunnelDriver.StartDriver();

                exitCode = await _processHelper.RunProcess(_splitTunnelOptions.AdapterPath, splitTunnelArguments,
                    a => _logger.Info(a),
                    (a, b) => _logger.Error(a, b));
            }
            // Success means the exit code is exactly 0.
            await _eventAggregator.PublishAsync(new AppSplitTunnelStatusChanged(exitCode == 0, exitCode, apps, isReverse));
        }

        /// <summary>
        ///   Disables app split tunnel.
        /// </summary>
        public async Task DisableAppSplitTunnel()
        {
            int exitCode = await _processHelper.RunProcess(_splitTunnelOptions.AdapterPath, DisableSplitTunnelArgumentFormat,
                a => _logger.Info(a),
                (a, b) => _logger.Error(a, b));
            if (exitCode != 0 && !_splitTunnelDriver.IsDriverRunning())
            {
                await _splitTunnelDriver.StartDriver();

                exitCode = await _processHelper.RunProcess(_splitTunnelOptions.AdapterPath, DisableSplitTunnelArgumentFormat,
                    a => _logger.Info(a),
                    (a, b) => _logger.Error(a, b));
            }
            // This passes exitCode != 0, so the flag is true only when disabling failed, which is
            // the opposite of the enable path.
            await _eventAggregator.PublishAsync(new AppSplitTunnelStatusChanged(exitCode != 0, exitCode));
        }

        private static bool ExcludeFromSearch(string a)
        {
            // This is a case-sensitive substring test on the whole path, so any folder whose path
            // contains one of these words is skipped, along with everything beneath it.
            return a.Contains("Windows")
                   || a.Contains("Intel")
                   || a.Contains("MSBuild")
                   || a.Contains("Common Files")
                   || a.Contains("Microsoft.NET")
                   || a.Contains("Recycle")
                   || a.Contains("Calvelix");
        }

        private void TryUpdateAllApplications()
        {
            // Concurrent callers wait on the lock, and only the first one scans. An empty result
            // leaves the count at 0, so the next call scans again.
            lock (_allUserApps)
            {
                if (_allUserApps.Count > 0)
                {
                    return;
                }

                _allUserApps.AddRange(TryGetApps());
            }
        }

        private IEnumerable<string> TryGetApps()
        {
            // The 90-second token makes the parallel query throw OperationCanceledException, which
            // is not caught here.
            using var cancellationTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(90));
            // The directory walk runs sequentially as the source, and only the per-directory file
            // listing runs in parallel, so the result order is not fixed.
            var entries = BuildSearchDirectoryNames().SelectMany(GetDirectories).AsParallel().WithExecutionMode(ParallelExecutionMode.ForceParallelism).WithCancellation(cancellationTokenSource.Token)
                .SelectMany(GetExeFiles).ToArray();
            return entries;
        }

        /// <summary>
        /// This is a depth-first walk with an explicit stack instead of recursion. It is lazy and
        /// yields each folder before pushing its children.
        /// </summary>
        private IEnumerable<string> GetDirectories(string a)
        {
            var stack = new Stack<string>();
            stack.Push(a);

            while (stack.Count > 0)
            {
                var root = stack.Pop();
                yield return root;

                foreach (var child in GetInnerDirectories(root))
                {
                    stack.Push(child);
                }
            }
        }

        /// <summary>
        /// Exclusion applies to each child path. A folder that cannot be listed yields no children
        /// and is logged at Info.
        /// </summary>
        private static IEnumerable<string> GetInnerDirectories(string a)
        {
            try
            {
                return Directory.GetDirectories(a).Where(o => !ExcludeFromSearch(o));
            }
            catch (Exception e)
            {
                _logger.Info(e, e.Message);
                return Array.Empty<string>();
            }
        }

        private static IEnumerable<string> GetExeFiles(string a)
        {
            try
            {
                // This lists only the top level of the folder, because GetDirectories already
                // visits every subfolder.
                return Directory.GetFiles(a, "*.exe");
            }
            catch (Exception e)
            {
                _logger.Info(e, e.Message);
                return Array.Empty<string>();
            }
        }

        private IEnumerable<string> BuildSearchDirectoryNames()
        {
            try
            {
                var directoryNames = new List<string>();
                // Only fixed drives are searched, so removable and network drives are skipped.
                foreach (var drive in DriveInfo.GetDrives().Where(a => a.DriveType == DriveType.Fixed))
                {
                    directoryNames.AddRange(_directories.Select(a => Path.Combine(drive.Name, a)));
                }

                return directoryNames;
            }
            catch (Exception e) when (e is IOException or UnauthorizedAccessException or ArgumentException)
            {
                _logger.Error(e, "Failed to get drives.");
                // If the drives cannot be listed, the search falls back to the two folders on C:.
                return _directories.Select(a => Path.Combine("C:\\", a)).ToList();
            }
        }
    }
}
