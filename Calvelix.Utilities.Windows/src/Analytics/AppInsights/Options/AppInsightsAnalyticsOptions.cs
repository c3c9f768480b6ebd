/*
 * Immutable options carrying an analytics connection string and the name of its configuration
 * section.
 */
using System.Diagnostics.CodeAnalysis;

namespace Calvelix.Utilities.Windows.Analytics.AppInsights.Options;

public record AppInsightsAnalyticsOptions
{
    public const string ConfigurationSection = "AppInsightsAnalytics";

    /// <summary>
    /// Must be set when the record is created; init forbids later changes.
    /// </summary>
    public required string ConnectionString { get; init; }
}
