/*
 * States of the dedicated IP feature: availability, token errors, the ready states, expired,
 * unknown and not synced.
 */
namespace Calvelix.Domain.DedicatedIp;

public enum DedicatedIpStatuses
{
    FeatureNotAvailable,
    FeatureAvailable,
    TokenNotFound,
    TokenImportError,
    NonAnonymousReady,
    AnonymousReadyFirstTime,
    AnonymousReady,
    Expired,
    Unknown,
    NotSynced
}
