/*
 * Kinds of connectivity problem; LegacyShowProblemSolutions takes one.
 */
namespace Calvelix.Home
{
    public enum ConnectivityIssuesType
    {
        ConnectivityIssues,
        SlowInternet,
        BlockedContent,
        Other
    }
}
