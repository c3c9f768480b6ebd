/*
 * Holds string constants that name analytic events for VPN disconnections on service restart or
 * onboarding timeout, and for app update installer failures.
 */
namespace Calvelix.Domain.VPN.Common.Analytics;

public class AnalyticEvents
{
    public const string ServiceRunning = "Vpn_Connection_DisconnectedOnServiceRestart";
    public const string OnboardingTimeout = "Vpn_Connection_DisconnectedOnboardingTimeoutReached";
    public const string InstallerNotFound = "Common_AppUpdate_InstallerFilePathNotFound";
    public const string InstallerCertificateValidation = "Common_AppUpdate_FailedToValidateInstallerCertificate";
}
