/*
 * Holds threat models for all threats and for the latest scan, along with review state and counts,
 * and offers asynchronous operations to review, delete, restore and mark threats for deletion.
 */
using TelleRen.Threats.Models;

namespace TelleRen.Threats;

public interface IThreatsStore
{
    IReadOnlyList<ThreatModel> Threats { get; }
    IReadOnlyList<ThreatModel> AllLatestScanThreats { get; }
    IReadOnlyList<ThreatModel> LatestScanUnresolvedThreats { get; }
    bool HasLatestScanThreats { get; }
    bool HasUnresolvedThreats { get; }
    bool HasThreatsToReview { get; }
    int ThreatsToReviewCount { get; }

    Task ReviewThreats();
    void ResetThreatStatus();
    Task DeleteThreats();
    Task RestoreThreats();
    Task UpdateThreatSelection(ThreatModel threat, bool shouldBeMarkedForDeletion);
    Task MarkAllThreatsForDeletion();
    Task UnmarkAllThreatsForDeletion();
    /// <summary>
    /// Returns null when no threat has the given identifier.
    /// </summary>
    ThreatModel? GetThreatOrDefault(int threatId);
    Task<long> GetRealtimeProtectionThreatsCount();
}
