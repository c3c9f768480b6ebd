/*
 * Immutable record pairing an analytics session label with whether it was canceled.
 */
namespace Calvelix.Domain.Analytics.Sessions.Events;

public record AnalyticsSessionEnded(string AnalyticsLabel, bool IsCanceled);
