/*
 * Decides compatibility on ARM64 from the Windows version alone and logs that the check is
 * running. A version older than Windows 11 22H2 gives WindowsVersionUpdateRequired, and anything
 * newer gives Supported.
 */
using NLog;

using Calvelix.Infrastructure.Antivirus.Compatibility.Models;
using Calvelix.Utilities.OperatingSystem;

namespace Calvelix.Infrastructure.Antivirus.Compatibility.Strategies
{
    public class Arm64AntivirusCompatibilityCheckerStrategy : IAntivirusCompatibilityCheckerStrategy
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
        private readonly IWindowsVersionProvider _windowsVersionProvider;

        public Arm64AntivirusCompatibilityCheckerStrategy(IWindowsVersionProvider windowsVersionProvider)
        {
            _windowsVersionProvider = windowsVersionProvider;
        }

        public AntivirusCompatibilityStatus GetAntivirusCompatibilityStatus()
        {
            _logger.Info($"Checking antivirus compatibility for ARM64 architecture");

            // Unlike the x64 strategy there is no ACS tool check here, so a new enough Windows is
            // the only condition.
            if (!_windowsVersionProvider.IsWindows11Update22H2OrLater())
            {
                return AntivirusCompatibilityStatus.WindowsVersionUpdateRequired;
            }

            return AntivirusCompatibilityStatus.Supported;
        }
    }
}
