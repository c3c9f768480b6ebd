/*
 * Defines constant event name strings for reporting certificate validation problems to security
 * analytics.
 */
namespace Calvelix.AntivirusService.Common.Security.Analytics;

public class SecurityAnalyticsEvents
{
    /// <summary>
    /// Each value is the constant's own name behind a shared "Common_Security_" prefix.
    /// </summary>
    public const string NewCertificateValidationFailed = "Common_Security_NewCertificateValidationFailed";
    public const string CertificateValidationFinishedWithError = "Common_Security_CertificateValidationFinishedWithError";
}
