/*
 * Holds one action constant; nameof sets its value to "UnexpectedDisconnect".
 */
namespace Calvelix.Domain.Analytics.EventsParameters.VpnEvents
{
    public static class UnexpectedDisconnectEvents
    {
        public static class Actions
        {
            public const string UnexpectedDisconnect = nameof(UnexpectedDisconnect);
        }
    }
}
