/*
 * String constants used as analytics event identifiers for certificate validation errors and
 * failures.
 */
namespace Calvelix.Common.Security.Analytics
{
    public class SecurityAnalyticsEvents
    {
        public const string CertificateValidationFinishedWithError = "Common_Security_CertificateValidationFinishedWithError";
        public const string NewCertificateValidationFailed = "Common_Security_NewCertificateValidationFailed";
    }
}
