/*
 * Numbers the domain error types. Values 0 to 16 are explicit, and the later members count on from
 * there, so UserNotFound is 17 and IntegrationNotUp is 46.
 */
using Calvelix.Domain.Common.Attributes;

namespace Calvelix.Domain.Errors;

public enum DomainExceptionTypes
{
    NotSpecified = 0,
    ApiException = 1,
    NoOptimalLocation = 2,
    NoCurrentUser = 3,
    ServiceNotRunning = 4,
    ServiceStartException = 5,
    ServiceCommunicationException = 6,
    ServiceMethodNonZeroResultWithArg = 7,
    DnsExceptionWithArg = 8,
    RegistryExceptionWithArg = 9,
    ConflictingConfigWithArg = 10,
    ApiTooManyRequests = 11,
    NonExistingDomain = 12,
    TwoFactorAuthenticationRequired = 13,
    AntivirusLicenseNotAvailable = 14,
    NoLoginCode = 15,
    InvalidLocation = 16,

    //Not specify any translation
    [HasNoTranslation] UserNotFound,
    /// <summary>
    /// Inserting or reordering any implicitly numbered member shifts every value after it. For
    /// example, adding one member before CreateAccountUserNotFound moves it from 18 to 19, so
    /// anything holding these as numbers would read a different member.
    /// </summary>
    [HasNoTranslation] CreateAccountUserNotFound,
    [HasNoTranslation] ExternalAuthenticationProviderException,
    [HasNoTranslation] StateMismatch,
    [HasNoTranslation] LockIssue,
    [HasNoTranslation] BadRequest,
    [HasNoTranslation] AppSplitTunnelFailed,
    [HasNoTranslation] EppLicenseDownloadFailed,
    [HasNoTranslation] ExternalAuthenticationFailed,
    [HasNoTranslation] ExternalAuthenticationStateMissing,
    [HasNoTranslation] ExternalCreateAccountFailed,
    [HasNoTranslation] ExternalLoginUnknown,
    [HasNoTranslation] FailExternalAuthenticationToken,
    [HasNoTranslation] HubMethodFailed,
    [HasNoTranslation] IPSplitTunnelFailed,
    [HasNoTranslation] LoginWithCodeException,
    [HasNoTranslation] NoAvailableLocation,
    [HasNoTranslation] ServiceUnavailable,
    [HasNoTranslation] UserAlreadyHasDefaultRegion,
    [HasNoTranslation] UserAlreadyLogged,
    /// <summary>
    /// Members from UnexpectedResponse onward have no HasNoTranslation attribute, unlike the block
    /// above them.
    /// </summary>
    UnexpectedResponse,
    Conflict,
    Unauthorized,
    ApiClientConsideredPotentialBrute,
    VPNDriversMissing,
    KillSwitchAlreadyRunning,
    CalvelixServerSideError,
    RollbackFailed,
    VpnReconnecting,
    IntegrationNotUp
}
