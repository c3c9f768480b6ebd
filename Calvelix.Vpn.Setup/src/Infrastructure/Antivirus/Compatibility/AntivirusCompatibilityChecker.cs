/*
 * Reports antivirus support only from the Windows version: IsSupported is true exactly when the
 * injected provider says Windows 10 or later.
 */
using Calvelix.Utilities.OperatingSystem;

namespace Calvelix.Infrastructure.Antivirus.Compatibility
{
    public class AntivirusCompatibilityChecker : IAntivirusCompatibilityChecker
    {
        private readonly IWindowsVersionProvider _windowsVersionProvider;

        public AntivirusCompatibilityChecker(IWindowsVersionProvider windowsVersionProvider)
        {
            _windowsVersionProvider = windowsVersionProvider;
        }

        public bool IsSupported()
        {
            return _windowsVersionProvider.IsWindows10OrLater();
        }
    }
}
