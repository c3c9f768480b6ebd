namespace Calvelix.Common.Notifications.Analytics;

/// <summary>
/// How a dialog is named in the analytics events sent when it is shown.
/// </summary>
public record AnalyticsDetails
{
    public required string Label { get; init; }
}
