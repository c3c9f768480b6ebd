/*
 * Decides whether the antivirus can run on this machine by asking the architecture-specific
 * strategy chosen at registration, then logs that answer and caches it. The Lazy wrapper delays
 * the check until the status or IsAntivirusCompatible is first read, so construction stays cheap.
 * The strategy, which on x64 may start an external process, runs at most once per checker
 * instance.
 */
using NLog;

using Calvelix.Infrastructure.Antivirus.Compatibility.Models;
using Calvelix.Infrastructure.Antivirus.Compatibility.Strategies;

namespace Calvelix.Infrastructure.Antivirus.Compatibility
{
    public class AntivirusCompatibilityChecker : IAntivirusCompatibilityChecker
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
        private readonly IAntivirusCompatibilityCheckerStrategy _compatibilityCheckerStrategy;
        private readonly Lazy<AntivirusCompatibilityStatus> _antivirusCompatibilityStatus;

        public AntivirusCompatibilityChecker(IAntivirusCompatibilityCheckerStrategy compatibilityCheckerStrategy)
        {
            _compatibilityCheckerStrategy = compatibilityCheckerStrategy;
            _antivirusCompatibilityStatus = new Lazy<AntivirusCompatibilityStatus>(GetAntivirusCompatibilityStatus);
        }

        public AntivirusCompatibilityStatus AntivirusCompatibilityStatus => _antivirusCompatibilityStatus.Value;

        public bool IsAntivirusCompatible()
        {
            // Only Supported counts as compatible; every other status, including ones that ask for
            // a Windows update, yields false.
            return _antivirusCompatibilityStatus.Value == AntivirusCompatibilityStatus.Supported;
        }

        private AntivirusCompatibilityStatus GetAntivirusCompatibilityStatus()
        {
            var antivirusCompatibilityStatus = _compatibilityCheckerStrategy.GetAntivirusCompatibilityStatus();

            _logger.Info($"Antivirus compatibility status: {antivirusCompatibilityStatus}");
            return antivirusCompatibilityStatus;
        }
    }
}
