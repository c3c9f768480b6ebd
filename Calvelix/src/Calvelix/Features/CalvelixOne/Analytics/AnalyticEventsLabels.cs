/*
 * Analytics action labels for CalvelixOne; nameof makes each value equal its constant's name, so
 * renaming a constant changes the emitted string.
 */
namespace Calvelix.Features.CalvelixOne.Analytics
{
    public static class AnalyticEventsLabels
    {
        public static class ActionLabels
        {
            public const string CalvelixOneGet = nameof(CalvelixOneGet);
            public const string CalvelixOneNotPurchased = nameof(CalvelixOneNotPurchased);
        }
    }
}
