/*
 * Entry point of the uninstaller. It builds the service options and reads the license id from the
 * single command-line argument. It then updates Windows Security Center and stops the service, and
 * finally runs the installer executable in uninstall mode. Any exception escaping these steps is
 * logged and swallowed, so the process returns normally from Main even on failure.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NLog;
using TelleRen.Uninstaller.Options;
using TelleRen.Uninstaller.Uninstallers;
using Calvelix.AntivirusService.Contracts.Models;
using Calvelix.Utilities.Environments;

namespace TelleRen.Uninstaller
{
    internal static class Program
    {
        private static readonly ILogger Logger;

        static Program()
        {
            Logger = LogManager.GetCurrentClassLogger();
            // This runs before Main, so file logging is in place before the first message is
            // written.
            Logging.Configure();
        }

        public static void Main(string[] args)
        {
            try
            {
                Logger.Info("Called with args: " + string.Join(", ", args));

                AntivirusServiceOptions options = GetOptions(new EnvironmentNameProvider());

                WscUninstallationPreparer preparer = new WscUninstallationPreparer(options);
                AntivirusWinShellUninstaller winShellUninstaller = new AntivirusWinShellUninstaller(options);
                // The license is parsed before either step runs, so a missing or invalid argument
                // aborts the whole uninstall instead of leaving it half done.
                LicenseInformation licenseInformation = GetLicenseInformation(options, args);

                preparer.PrepareForUninstall(licenseInformation);
                winShellUninstaller.Uninstall();
            }
            catch (Exception exception)
            {
                Logger.Error(exception, "Could not uninstall Calvelix Antivirus.");
            }
        }

        private static LicenseInformation GetLicenseInformation(AntivirusServiceOptions options, IReadOnlyList<string> args)
        {
            // Exactly one argument, the license id, is required. Zero or several arguments throw,
            // and Main catches and logs the exception.
            if (args.Count != 1)
            {
                // To make sure Remediation is not left when uninstalling.
                Logger.Warn("License information wasn't passed, but expected to be.");
                throw new ArgumentException("License information wasn't passed, but expected to be.");
            }

            // uint.Parse throws on non-numeric, negative or too large input: "42" gives 42, but
            // "-1" fails.
            return new LicenseInformation { LicenseId = uint.Parse(args[0]), LicensePath = Path.Combine(options.ServiceDirectory, "TelleRen.LicensingClient.dll") };
        }

        private static AntivirusServiceOptions GetOptions(EnvironmentNameProvider environmentNameProvider)
        {
            // Debug builds rewrite the running output folder into the service's build folder,
            // which only changes anything when the base directory contains that exact segment.
            // Other builds use a fixed folder under the 32-bit Program Files.
            string serviceDirectory = environmentNameProvider.IsDebug
                ? AppDomain.CurrentDomain.BaseDirectory.Replace(@"Source\TelleRen.Uninstaller\bin\Debug\net462", @"bin\TelleRen.Service")
                : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), "Calvelix AntiVirus");

            return new AntivirusServiceOptions(serviceDirectory);
        }
    }
}
