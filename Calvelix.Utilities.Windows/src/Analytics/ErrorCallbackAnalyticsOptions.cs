/*
 * Holds the required event name that error-callback analytics events use.
 */
namespace Calvelix.Utilities.Windows.Analytics;

public record ErrorCallbackAnalyticsOptions
{
    public required string EventName { get; init; }
}
