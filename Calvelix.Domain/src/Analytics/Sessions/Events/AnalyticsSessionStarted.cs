/*
 * Sealed record carrying only the label of a started analytics session.
 */
namespace Calvelix.Domain.Analytics.Sessions.Events;

public sealed record AnalyticsSessionStarted(string AnalyticsLabel);
