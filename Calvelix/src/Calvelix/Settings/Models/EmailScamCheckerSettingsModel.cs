namespace Calvelix.Settings.Models;

/// <summary>
/// What the email scam checker settings screen is opened with: the analytics action value that
/// names where the user came from, used for its screen view and button click events.
/// </summary>
public class EmailScamCheckerSettingsModel
{
    public string AnalyticsActionValue { get; init; } = string.Empty;
}
