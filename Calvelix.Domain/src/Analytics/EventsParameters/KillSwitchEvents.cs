/*
 * Label strings for kill switch toggle and reconnect failures, each equal to its constant's name.
 */
namespace Calvelix.Domain.Analytics.EventsParameters;

public static class KillSwitchEvents
{
    public static class Labels
    {
        public const string KillSwitchToggleFailed = nameof(KillSwitchToggleFailed);
        public const string KillSwitchReconnectFailed = nameof(KillSwitchReconnectFailed);
    }
}
