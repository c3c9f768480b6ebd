/*
 * Action strings for detecting another VPN and its disconnection, equal to their constant names.
 */
namespace Calvelix.Domain.Analytics.EventsParameters;

public static class OtherVpnDetectionEvents
{
    public static class Actions
    {
        public const string OtherVpnDetected = nameof(OtherVpnDetected);
        public const string OtherVpnDisconnected = nameof(OtherVpnDisconnected);
    }
}
