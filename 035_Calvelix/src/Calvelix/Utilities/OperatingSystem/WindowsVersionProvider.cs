using System;
using System.Runtime.InteropServices;

namespace Calvelix.Utilities.OperatingSystem
{
    public class WindowsVersionProvider : IWindowsVersionProvider
    {
        /// <summary>
        /// RtlGetVersion is used because it reports the real version numbers from ntdll.
        /// </summary>
        [DllImport("ntdll.dll", SetLastError = true)]
        private static extern uint RtlGetVersion(out OSVERSIONINFOEX versionInfo);

        /// <summary>
        /// Windows 8 is version 6.2. Any failure reads as "not Windows 8".
        /// </summary>
        public bool IsWindows8()
        {
            try
            {
                var osVersionInfo = GetOsVersionInfo();

                return osVersionInfo.dwMajorVersion == 6 && osVersionInfo.dwMinorVersion == 2;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Any failure reads as false.
        /// </summary>
        public bool IsWindows10OrLater()
        {
            try
            {
                return GetOsVersionInfo().dwMajorVersion >= 10;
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
                // Failure yields the text "Not found" instead of an exception.
                return "Not found";
            }
        }

        public string GetCurrentWindowsVersionName()
        {
            try
            {
                var osVersionInfo = GetOsVersionInfo();

                // Maps 6.1, 6.2 and 6.3 to Windows 7, 8 and 8.1. Major version 10 covers both
                // Windows 10 and 11, and build 22000 and above is named Windows 11. Any other
                // version falls back to "major.minor.build", for example "6.0.6002".
                if (osVersionInfo.dwMajorVersion == 6)
                {
                    if (osVersionInfo.dwMinorVersion == 1) return "Windows 7";
                    if (osVersionInfo.dwMinorVersion == 2) return "Windows 8";
                    if (osVersionInfo.dwMinorVersion == 3) return "Windows 8.1";
                }
                else if (osVersionInfo.dwMajorVersion == 10)
                {
                    if (osVersionInfo.dwBuildNumber < 22000) return "Windows 10";
                    if (osVersionInfo.dwBuildNumber >= 22000) return "Windows 11";
                }

                return FormatOsVersionInfo(osVersionInfo);
            }
            catch
            {
                // Failure yields null, unlike GetCurrentWindowsVersion.
                return null;
            }
        }

        /// <summary>
        /// Has no catch, so a failure in the native call reaches the caller.
        /// </summary>
        public Version GetVersion()
        {
            var osVersionInfo = GetOsVersionInfo();

            return new Version(
                osVersionInfo.dwMajorVersion.ToInt(),
                osVersionInfo.dwMinorVersion.ToInt(),
                osVersionInfo.dwBuildNumber.ToInt());
        }

        private static OSVERSIONINFOEX GetOsVersionInfo()
        {
            RtlGetVersion(out var osVersionInfo);
            return osVersionInfo;
        }

        private static string FormatOsVersionInfo(OSVERSIONINFOEX versionInfo)
        {
            return $"{versionInfo.dwMajorVersion}.{versionInfo.dwMinorVersion}.{versionInfo.dwBuildNumber}";
        }
    }
}
