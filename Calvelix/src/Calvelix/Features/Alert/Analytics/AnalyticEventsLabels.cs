/*
 * Analytics label for Alert; nameof makes its value "Alert".
 */
namespace Calvelix.Features.Alert.Analytics;

public static class AnalyticEventsLabels
{
    public static class Labels
    {
        public const string Alert = nameof(Alert);
    }
}
