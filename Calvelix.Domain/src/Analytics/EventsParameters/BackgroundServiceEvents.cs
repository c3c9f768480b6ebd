/*
 * Declares a single string constant used as an analytics event name.
 */
namespace Calvelix.Domain.Analytics.EventsParameters
{
    public static class BackgroundServiceEvents
    {
        public const string BackgroundServiceNotRunning = "Vpn_Common_BackgroundServiceNotRunning";
    }
}
