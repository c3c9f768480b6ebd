/*
 * Starts the app executable with a no-window argument unless a process with the app's name is
 * already running. Any process with that name counts as running. Start failures, such as a missing
 * file, are logged and swallowed, so the click handler still goes on to request the scan.
 */
using TelleRen.WinShell.Options;
using System.Diagnostics;
using NLog;
using System;

namespace TelleRen.WinShell.Services
{
    public class AppLauncher : IAppLauncher
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
        private const string RunWithoutWindowArg = "/noShow";

        private readonly AppLauncherOptions _options;

        public AppLauncher(AppLauncherOptions options)
        {
            _options = options;
        }

        public void TryLaunchAppIfNotRunning()
        {
            if (IsAppRunning())
            {
                return;
            }

            try
            {
                var startInfo = new ProcessStartInfo
                {
                    FileName = _options.PathToAppExe,
                    Arguments = RunWithoutWindowArg
                };

                new Process
                {
                    StartInfo = startInfo
                }.Start();
            }
            catch (Exception e)
            {
                _logger.Error(e, "Error occured during app launching");
            }
        }

        private bool IsAppRunning()
        {
            // GetProcessesByName takes a name without the .exe extension, matching the options'
            // AppName.
            return Process.GetProcessesByName(_options.AppName).Length != 0;
        }
    }
}
