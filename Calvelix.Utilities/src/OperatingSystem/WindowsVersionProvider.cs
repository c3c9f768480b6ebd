/*
 * Reads the running Windows version from RtlGetVersion in ntdll and answers version questions from
 * its major, minor and build numbers. Every public check except GetVersion catches any exception
 * and falls back to false, "Not found" or null. Windows 11 is recognized by build number because
 * it still reports major version 10.
 */
using System;
using System.Runtime.InteropServices;

namespace Calvelix.Utilities.OperatingSystem
{
    public class WindowsVersionProvider : IWindowsVersionProvider
    {
        /// <summary>
        /// The native call fills the OsVersionInfo out value, so that struct's layout must match
        /// what RtlGetVersion writes.
        /// </summary>
        [DllImport("ntdll.dll", SetLastError = true)]
        private static extern uint RtlGetVersion(out OsVersionInfo versionInfo);

        public bool IsWindows8()
        {
            try
            {
                var osVersionInfo = GetOsVersionInfo();

                // Matches 6.2 only; Windows 8.1 reports 6.3 and gives false.
                return osVersionInfo.MajorVersion == 6 && osVersionInfo.MinorVersion == 2;
            }
            catch
            {
                return false;
            }
        }

        public bool IsWindows10OrLater()
        {
            try
            {
                return GetOsVersionInfo().MajorVersion >= 10;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Windows 11 keeps major version 10; it starts at build 22000. Any failure reads as false.
        /// </summary>
        public bool IsWindows11OrLater() => IsBuildOrLater(22000);

        /// <summary>
        /// Windows 11 2022 Update (22H2) is build 22621. Any failure reads as false.
        /// </summary>
        public bool IsWindows11Update22H2OrLater() => IsBuildOrLater(22621);

        private static bool IsBuildOrLater(uint buildNumber)
        {
            try
            {
                var osVersionInfo = GetOsVersionInfo();

                // A major version above 10 passes at once; with major 10 the build decides. For
                // example, 10.0.22621 against 22000 is true, and 10.0.19045 is false.
                return osVersionInfo.MajorVersion > 10 ||
                       (osVersionInfo.MajorVersion == 10 && osVersionInfo.BuildNumber >= buildNumber);
            }
            catch
            {
                return false;
            }
        }

        public string GetCurrentWindowsVersion()
        {
            try
            {
                var osVersionInfo = GetOsVersionInfo();

                return FormatOsVersionInfo(osVersionInfo);
            }
            catch
            {
                return "Not found";
            }
        }

        public string GetCurrentWindowsVersionName()
        {
            try
            {
                var osVersionInfo = GetOsVersionInfo();

                // Known major/minor pairs map to names, and any other pair, such as 6.0, falls
                // through to the numeric form. For major 10 the two build tests cover every build,
                // so that branch always returns a name.
                if (osVersionInfo.MajorVersion == 6)
                {
                    if (osVersionInfo.MinorVersion == 1) return "Windows 7";
                    if (osVersionInfo.MinorVersion == 2) return "Windows 8";
                    if (osVersionInfo.MinorVersion == 3) return "Windows 8.1";
                }
                else if (osVersionInfo.MajorVersion == 10)
                {
                    if (osVersionInfo.BuildNumber < 22000) return "Windows 10";
                    if (osVersionInfo.BuildNumber >= 22000) return "Windows 11";
                }

                return FormatOsVersionInfo(osVersionInfo);
            }
            catch
            {
                // Returns null on failure, where GetCurrentWindowsVersion gives "Not found".
                return null;
            }
        }

        public Version GetVersion()
        {
            // This method has no catch, so a failure in the native call reaches the caller.
            var osVersionInfo = GetOsVersionInfo();

            return new Version(
                osVersionInfo.MajorVersion.ToInt(),
                osVersionInfo.MinorVersion.ToInt(),
                osVersionInfo.BuildNumber.ToInt());
        }

        private static OsVersionInfo GetOsVersionInfo()
        {
            RtlGetVersion(out var osVersionInfo);
            return osVersionInfo;
        }

        private static string FormatOsVersionInfo(OsVersionInfo versionInfo)
        {
            // Produces major.minor.build, for example "10.0.19045".
            return $"{versionInfo.MajorVersion}.{versionInfo.MinorVersion}.{versionInfo.BuildNumber}";
        }
    }
}
