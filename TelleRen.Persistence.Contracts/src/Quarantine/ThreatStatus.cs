/*
 * Threat states, implicitly numbered New=0, Ignored=1, Resolved=2 in declaration order.
 */
namespace TelleRen.Persistence.Contracts.Quarantine;

public enum ThreatStatus
{
    New,
    Ignored,
    Resolved
}
