/*
 * Immutable result of a resolve run: the ids that succeeded, the failures, whether unresolved
 * threats remain, and the resolve type.
 */
using Calvelix.AntivirusService.Contracts.Quarantine.Models;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.Quarantine.Events;

public class ThreatsResolved(
    int[] successfullyResolvedThreatIds, 
    ResolveFailure[] failedToResolveThreatErrors, 
    bool remainsUnresolvedThreats,
    ResolveType resolveType) 
    : IEvent
{
    /// <summary>
    /// The arrays are stored as passed, not copied, so a caller changing them later changes this
    /// event too.
    /// </summary>
    public int[] SuccessfullyResolvedThreatIds { get; } = successfullyResolvedThreatIds;

    public ResolveFailure[] FailedToResolveThreatErrors { get; } = failedToResolveThreatErrors;

    public bool RemainsUnresolvedThreats { get; } = remainsUnresolvedThreats;

    public ResolveType ResolveType { get; } = resolveType;
}
