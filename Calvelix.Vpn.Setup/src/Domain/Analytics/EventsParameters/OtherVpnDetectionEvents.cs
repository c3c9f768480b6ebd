/*
 * Action strings for when another VPN is detected and when it is disconnected.
 */
namespace Calvelix.Domain.Analytics.EventsParameters
{
    public static class OtherVpnDetectionEvents
    {
        public static class Actions
        {
            public const string OtherVpnDetected = "OtherVpnDetected";
            public const string OtherVpnDisconnected = "OtherVpnDisconnected";
        }
    }
}
