/*
 * Lists four statistics states; InProgress has value zero, so it is the default.
 */
namespace Calvelix.Persistence.Contracts.VpnSessionAnalytics
{
    public enum VpnStatisticsState
    {
        InProgress,
        Ready,
        Synchronizing,
        MarkedForDeletion,
    }
}
