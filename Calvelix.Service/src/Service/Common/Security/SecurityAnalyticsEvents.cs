/*
 * Constant analytics event names for when certificate validation ends in an error or a new
 * certificate fails validation.
 */
namespace Calvelix.Service.Common.Security;

public class SecurityAnalyticsEvents
{
    public const string CertificateValidationFinishedWithError = "Common_Security_CertificateValidationFinishedWithError";

    public const string NewCertificateValidationFailed = "Common_Security_NewCertificateValidationFailed";
}
