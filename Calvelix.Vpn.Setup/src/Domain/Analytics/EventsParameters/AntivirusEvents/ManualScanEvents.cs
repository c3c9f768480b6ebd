/*
 * Holds one string constant, whose value nameof makes equal to its own identifier.
 */
namespace Calvelix.Domain.Analytics.EventsParameters.AntivirusEvents
{
    public static class ManualScanEvents
    {
        public static class Actions
        {
            public const string AntivirusCancelFileSelection = nameof(AntivirusCancelFileSelection);
        }
    }
}
