/*
 * Reasons realtime protection can fail to start: an engine error, an engine connection problem, or
 * an expired subscription.
 */
namespace TelleRen.Core.Contracts.RealtimeProtection.Models;

public enum RealtimeProtectionStartFailureReason
{
    EngineError,
    EngineConnection,
    ExpiredSubscription
}
