/*
 * Enumerates domain error kinds, starting at NotSpecified = 0 so that an unset value reads as
 * unspecified.
 */
using Calvelix.Domain.Common.Attributes;

namespace Calvelix.Domain.Errors
{
    public enum DomainExceptionTypes
    {
        NotSpecified = 0,

        /// <summary>
        /// No member after NotSpecified has an explicit value, so each takes the previous value
        /// plus one. For example, ApiException is 1 and NoOptimalLocation is 2, and inserting a
        /// member shifts every later number.
        /// </summary>
        ApiException,

        NoOptimalLocation,

        NoCurrentUser,

        ServiceNotRunning,

        ServiceStartException,

        ServiceCommunicationException,

        ServiceMethodNonZeroResultWithArg,

        DnsExceptionWithArg,

        RegistryExceptionWithArg,

        ConflictingConfigWithArg,

        ApiTooManyRequests,

        NonExistingDomain,

        TwoFactorAuthenticationRequired,

        AntivirusLicenseNotAvailable,
        NoLoginCode,

        InvalidLocation,

        /// <summary>
        /// Every member from here to the end carries HasNoTranslation, while none above it does.
        /// </summary>
        [HasNoTranslation]
        UserNotFound,

        [HasNoTranslation]
        CreateAccountUserNotFound,

        [HasNoTranslation]
        ExternalAuthenticationProviderException,

        [HasNoTranslation]
        StateMismatch,

        [HasNoTranslation]
        LockIssue,

        [HasNoTranslation]
        BadRequest,

        [HasNoTranslation]
        NoSubscriptionOrExpired,
    }
}
