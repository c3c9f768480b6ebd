/*
 * Assembles an operating-system report from several independent probes. It reads the version from
 * ntdll's RtlGetVersion, several values under the Windows NT CurrentVersion registry key, and
 * physical memory from the Visual Basic ComputerInfo helper. It also reads the language settings
 * under the Nls key and per-drive space from DriveInfo. Registry reads go through two helpers that
 * return an empty string or null on any failure, so a missing value shows as a blank field. Only
 * the version probe and those helpers catch exceptions; errors from the memory or drive queries
 * reach the caller.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.VisualBasic.Devices;
using Microsoft.Win32;
using NLog;

namespace BrivaRia.Managers.Diagnostics
{
    public class OsManager
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly ComputerInfo _computerInfo = new ComputerInfo();

        [DllImport("ntdll.dll", SetLastError = true)]
        private static extern uint RtlGetVersion(out OsVersionInfoEx osVersionInfoEx);

        /// <summary>
        /// The fields are marshalled in declaration order, so their order and types set the native
        /// layout. Only the major and minor numbers are read back.
        /// </summary>
        internal struct OsVersionInfoEx
        {
            private readonly uint _dwOsVersionInfoSize;
            internal readonly uint DwMajorVersion;
            internal readonly uint DwMinorVersion;
            private readonly uint _dwBuildNumber;
            private readonly uint _dwPlatformId;
            /// <summary>
            /// The inline 128-character buffer is part of the marshalled size, so resizing or
            /// removing it changes the layout passed to the native call.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            private readonly string _szCsdVersion;
        }

        public string GetOsInfo()
        {
            Logger.Info("Collecting OS info");
            var osInfo = new StringBuilder("OS Info\n");

            osInfo.AppendLine("OS: " + GetOsVersion());
            osInfo.AppendLine("OS Detalisation: " + GetHandMadeOsInformation());
            osInfo.AppendLine("Environment: " + GetEnvironmentVersion());
            osInfo.AppendLine("Memory: " + GetMemoryInfo());
            osInfo.AppendLine("System Locale: " + GetWindowsReleaseCode());
            osInfo.AppendLine("Input Locale: " + GetInputLocale());
            // The boolean is printed as True or False.
            osInfo.AppendLine($"Running on Windows 32 bit emulation: {GetWow64Mode()}");
            osInfo.AppendLine("Disk Info\n" + SaveDiskInformation());

            return osInfo.ToString();
        }

        private static string SaveDiskInformation()
        {
            var sbInformation = new StringBuilder();

            foreach (var drive in DriveInfo.GetDrives())
            {
                sbInformation.AppendLine($@"Name: {drive.Name}");
                sbInformation.AppendLine($@"Drive type: {drive.DriveType}");
                // Drives that are not ready get only the name and type lines, because reading
                // VolumeLabel or the sizes of such a drive throws.
                if (!drive.IsReady)
                {
                    continue;
                }

                sbInformation.AppendLine($@"Volume label: {drive.VolumeLabel}");
                sbInformation.AppendLine($@"File system: {drive.DriveFormat}");
                // Byte counts are divided by 1024 twice to give whole mebibytes, with the
                // remainder dropped, and ",15" right-aligns the number in 15 characters. For
                // example, 5,368,709,120 bytes prints as 5120.
                sbInformation.AppendLine(
                    $@"Available space to current user:{drive.AvailableFreeSpace / 1024 / 1024,15} MByte");
                sbInformation.AppendLine(
                    $@"Total available space:          {drive.TotalFreeSpace / 1024 / 1024,15} MByte");
                sbInformation.AppendLine($@"Total size of drive:       {drive.TotalSize / 1024 / 1024,15} MByte");
            }

            return sbInformation.ToString();
        }

        private static string GetOsVersion()
        {
            var retStr = string.Empty;
            try
            {
                RtlGetVersion(out var osVersion);

                // For example, a major version of 10 and a minor version of 0 give "Windows NT
                // 10.0".
                retStr = string.Format("Windows NT {0}.{1}",
                    osVersion.DwMajorVersion,
                    osVersion.DwMinorVersion
                    );
            }
            catch (Exception e)
            {
                Logger.Error(e, "Could not retrieve OS information");
                retStr = "Failed to retrieve OS information";
            }

            return retStr;
        }

        private static string GetHandMadeOsInformation()
        {
            const string key = "SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion";
            var returnValue = new StringBuilder();
            returnValue.Append(GetRegistryKeyValue(key, "ProductName"));
            var currentBuild = GetRegistryKeyValue(key, "CurrentBuild");
            // ProductName is always appended, even when empty, while the build number is appended
            // only when present. For a product name P, build B and a 64-bit OS, the first line
            // reads "P B x64".
            if (!string.IsNullOrEmpty(currentBuild))
            {
                returnValue.Append(" " + currentBuild);
            }

            returnValue.Append(" " + (Environment.Is64BitOperatingSystem ? "x64" : "x86"));
            returnValue.Append("\r\n");
            // GetWindowsDisplayVersion always returns at least a single space, so this check
            // passes even when both registry values are missing.
            var displayVersion = GetWindowsDisplayVersion();
            if (!string.IsNullOrEmpty(displayVersion))
            {
                returnValue.Append(displayVersion);
            }

            var updateBuildRevision = GetRegistryKeyValue(key, @"UBR");
            if (!string.IsNullOrEmpty(updateBuildRevision))
            {
                returnValue.Append($"\r\nHotfix: {updateBuildRevision}");
            }

            returnValue.Append("\r\n");

            return returnValue.ToString();
        }

        private static string GetEnvironmentVersion()
        {
            // The value is read as text. Registry value names are case-insensitive, so this is the
            // same value that GetWindowsReleaseCode reads as "ReleaseId" through the integer
            // helper.
            return GetRegistryKeyValue("SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion", "ReleaseID");
        }

        private string GetMemoryInfo()
        {
            var availablePhysicalMemory = _computerInfo.AvailablePhysicalMemory;
            var totalPhysicalMemory = _computerInfo.TotalPhysicalMemory;

            // Dividing by 1048576, which is 1024 times 1024, gives whole mebibytes. The cast from
            // ulong assumes totals below long.MaxValue.
            long availablePhysicalBytes = (long) availablePhysicalMemory / 1048576;
            long totalPhysicalBytes = (long) totalPhysicalMemory / 1048576;
            return $"{availablePhysicalBytes} MB available out of {totalPhysicalBytes} MB";
        }

        private static string GetWindowsReleaseCode()
        {
            // If the value is stored as a string, the integer helper's cast throws and it returns
            // null, so this method gives an empty string.
            var releaseId = GetRegistryIntegerKeyValue("SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion", "ReleaseId");
            if (releaseId != null)
            {
                return GetReleaseCode(releaseId.Value);
            }

            return "";
        }

        private static bool GetWow64Mode()
        {
            var isWow64Mode = GetRegistryIntegerKeyValue("SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion", "IsWow64Mode");
            // Returns true only when the value exists and equals 1. A missing value or a failed
            // read gives false.
            return isWow64Mode.GetValueOrDefault() == 1 && isWow64Mode.HasValue;
        }

        /// <summary>
        /// Thresholds are checked from the highest down, and the first one the id reaches picks the
        /// label. For example, 393300 misses 394802 and 394254, then reaches 393295 and returns
        /// "v1909 (19H2)". Any id below 378389 gives an empty string.
        /// </summary>
        private static string GetReleaseCode(int releaseId)
        {
            if (releaseId >= 394802)
            {
                return $"LTSC 2021 (20H1)";
            }

            if (releaseId >= 394254)
            {
                return $"2021 Update (21H1)";
            }

            if (releaseId >= 393295)
            {
                return $"v1909 (19H2)";
            }

            if (releaseId >= 379893)
            {
                return $"1903 (19H1)";
            }

            if (releaseId >= 378675)
            {
                return $"1809 (Update November 2018)";
            }

            if (releaseId >= 378389)
            {
                return $"1809 (Redstone 5 - Initial release)";
            }

            return $"";
        }

        private static string GetRegistryKeyValue(string key, string value)
        {
            try
            {
                using var regKey = Registry.LocalMachine.OpenSubKey(key);
                // A missing key, a missing value and any exception all give "". Non-string values
                // are rendered with ToString, so a DWORD appears as its decimal text.
                return regKey?.GetValue(value)?.ToString() ?? "";
            }
            catch (Exception e)
            {
                Logger.Error(e, "Registry read access exception for " + value);
                return "";
            }
        }

        private static int? GetRegistryIntegerKeyValue(string key, string value)
        {
            try
            {
                using var regKey = Registry.LocalMachine.OpenSubKey(key);
                // Unboxing to int? works for a DWORD, which is boxed as int, and for a missing
                // value, which gives null. Any other stored type throws InvalidCastException, and
                // the catch below turns that into null.
                return (int?)regKey?.GetValue(value);
            }
            catch (Exception e)
            {
                Logger.Error(e, "Registry read access exception for " + value);
                return null;
            }
        }

        private static string GetWindowsDisplayVersion()
        {
            const string key = "SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion";
            // The two values are always joined with a space. Values A and B give "A B", and two
            // missing values give " ".
            return GetRegistryKeyValue(key, "DisplayVersion") + " " + GetRegistryKeyValue(key, "EditionID");
        }

        private static string GetInputLocale()
        {
            const string key = @"SYSTEM\CurrentControlSet\Control\Nls\Language";
            return "Default: " + GetRegistryKeyValue(key, "Default") +
                   ", Installed: " + GetRegistryKeyValue(key, "InstallLanguage");
        }
    }
}
