/*
 * Lists installed applications from two independent sources, WMI's Win32_Product and the
 * machine-wide Uninstall registry key, and joins both sections with a newline. Each source builds
 * "name | version" entries, removes exact duplicates and sorts them. A failure in one source is
 * logged and does not affect the other. After a failure the WMI section keeps only its title,
 * while the registry section is empty, because its title is added only after a successful read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Text;
using Microsoft.Win32;
using NLog;
namespace BrivaRia.Managers.Diagnostics
{
    public class InstalledAppsManager
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
                public string GetInstalledApps()
        {
            Logger.Info("Collecting installed apps");
            // The WMI query finishes before the registry is read, and neither step uses the
            // other's result.
            var wmiApps = GetInstalledAppsWmi();
            var regApps = GetInstalledAppsReg();

            return string.Join(Environment.NewLine, new List<string> { wmiApps, regApps });
        }

        private static string GetInstalledAppsWmi()
        {
            var appsOutput = new List<string>();
            var logOutput = new StringBuilder("WMI Installed apps\n");
            try
            {
                using (var searcher = new ManagementObjectSearcher(
                    new WqlObjectQuery("SELECT Caption, Version FROM Win32_Product")))
                {
                    foreach (var result in searcher.Get())
                    {
                        // Records without a string Caption are skipped. A missing or non-string
                        // Version becomes null and concatenates as empty, which gives an entry
                        // such as "Name | ".
                        if(result["Caption"] is string appName)
                        {
                            var appVersion = result["Version"] as string;
                            appsOutput.Add(appName + " | " + appVersion);
                        }
                    }
                }
                logOutput.AppendLine("Installed apps");
                // Distinct drops only entries whose name and version both match, so the same
                // application in two versions stays as two lines.
                logOutput.AppendLine(string.Join(Environment.NewLine, appsOutput.Distinct().OrderBy(a => a)));
            }
            catch (Exception e)
            {
                Logger.Error(e, "Could not get installed apps from WMI");
            }
            
            return logOutput.ToString();
        }

        private static string GetInstalledAppsReg()
        {
            
            const string key = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";

            var appsOutput = new List<string>();
            var logOutput = new StringBuilder();
            try
            {
                using (var localKey = Registry.LocalMachine.OpenSubKey(key))
                {
                    // If the Uninstall key cannot be opened, OpenSubKey returns null and this call
                    // throws. The catch below logs the error, and the method returns an empty
                    // string.
                    var subkeyNames = localKey.GetSubKeyNames();
                    foreach (var appKey in subkeyNames)
                    {
                        using var subKey = localKey.OpenSubKey(appKey);
                        var appName = subKey.GetValue("DisplayName") as string;
                        var appVersion = subKey.GetValue("DisplayVersion") as string;
                        // Subkeys without a non-blank DisplayName are left out, whatever their
                        // version value is.
                        if (!string.IsNullOrWhiteSpace(appName))
                        {
                            appsOutput.Add(appName + " | " + appVersion);
                        }
                    }
                }

                logOutput.AppendLine("Registry Installed apps");
                logOutput.AppendLine(string.Join(Environment.NewLine,
                    appsOutput.Distinct().OrderBy(a => a)));
            }
            catch (Exception e)
            {
                Logger.Error(e, "Could not collect event logs");
            }

            return logOutput.ToString();
        }
    }
}
