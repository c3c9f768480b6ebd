/*
 * Analytics label for search; nameof makes its value "Search".
 */
namespace Calvelix.Features.Search.Analytics;

public static class AnalyticEventsLabels
{
    public static class Labels
    {
        public const string Search = nameof(Search);
    }
}
