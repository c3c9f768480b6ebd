/*
 * Holds one action constant, whose value nameof makes identical to its identifier.
 */
namespace Calvelix.Domain.Analytics.EventsParameters.VpnEvents
{
    public static class QuickConnectEvents
    {
        public static class Actions
        {
            public const string ErrorQuickConnectNoResults = nameof(ErrorQuickConnectNoResults);
        }
    }
}
