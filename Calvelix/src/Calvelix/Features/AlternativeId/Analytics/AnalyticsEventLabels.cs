/*
 * Analytics label for alternative ID, given as a literal rather than through nameof.
 */
namespace Calvelix.Features.AlternativeId.Analytics;

public static class AnalyticsEventLabels
{
    public static class Labels
    {
        public const string AltId = "AltID";
    }
}
