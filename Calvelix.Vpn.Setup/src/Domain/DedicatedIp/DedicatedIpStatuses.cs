/*
 * Lists dedicated IP statuses; FeatureNotAvailable comes first, so it is the default value 0.
 */
namespace Calvelix.Domain.DedicatedIp
{
    public enum DedicatedIpStatuses
    {
        FeatureNotAvailable,
        FeatureAvailable,
        TokenNotFound,
        TokenImportError,
        NonAnonymousReady,
        AnonymousReadyFirstTime,
        AnonymousReady,
        Expired
    }
}
