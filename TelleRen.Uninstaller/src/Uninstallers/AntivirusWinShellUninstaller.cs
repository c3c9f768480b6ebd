/*
 * Runs the installer executable from the service's bin folder with the arguments "Uninstall
 * Hidden", without a window, and blocks until it exits. A nonzero exit code becomes a
 * Win32Exception. That exception, like a missing file or a failed start, is caught and logged in
 * the public Uninstall, so callers never see a failure.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using NLog;
using TelleRen.Uninstaller.Options;

namespace TelleRen.Uninstaller.Uninstallers
{
    public class AntivirusWinShellUninstaller
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        private readonly AntivirusServiceOptions options;

        public AntivirusWinShellUninstaller(AntivirusServiceOptions options)
        {
            this.options = options;
        }

        public void Uninstall()
        {
            try
            {
                string fileName = GetUninstallerPath();
                string workingDirectory = GetWorkingDirectory();
                Uninstall(fileName, workingDirectory);
            }
            catch (Exception exception)
            {
                Logger.Error(exception, "Could not start TelleRenInstaller.exe.");
            }
        }

        /// <summary>
        /// WaitForExit is called without a timeout, so this blocks for as long as the installer
        /// runs.
        /// </summary>
        private static void Uninstall(string fileName, string workingDirectory)
        {
            Logger.Info("Starting TelleRenInstaller.exe: " + fileName);
            Process process = new Process
                              {
                                  StartInfo = new ProcessStartInfo(fileName, "Uninstall Hidden")
                                              {
                                                  WorkingDirectory = workingDirectory,
                                                  CreateNoWindow = true,
                                                  UseShellExecute = false,
                                                  WindowStyle = ProcessWindowStyle.Hidden
                                              }
                              };

            process.Start();
            process.WaitForExit();
            CheckExitCode(process.ExitCode);

            Logger.Info("TelleRenInstaller.exe exited.");
        }

        private static void CheckExitCode(int exitCode)
        {
            // Zero is the only success value. For example, exit code 5 raises a Win32Exception
            // carrying the system message for error 5.
            if (exitCode != 0)
            {
                throw new Win32Exception(exitCode);
            }
        }

        private string GetUninstallerPath()
        {
            return Path.Combine(options.ServiceDirectory, "bin", "TelleRenInstaller.exe");
        }

        private string GetWorkingDirectory()
        {
            // This is the same bin folder that holds the installer executable.
            return Path.Combine(options.ServiceDirectory, "bin");
        }
    }
}
