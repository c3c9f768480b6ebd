/*
 * Groups analytics action and label names as string constants, where nameof makes each value equal
 * its identifier, so "Antivirus" is "Antivirus".
 */
namespace Calvelix.Domain.Analytics.EventsParameters
{
    public static class CalvelixOneEvents
    {
        public static class Actions
        {
            public const string CalvelixOneNotPurchased = nameof(CalvelixOneNotPurchased);
        }

        public static class Labels
        {
            public const string Antivirus = nameof(Antivirus);

            public const string AlternativeId = nameof(AlternativeId);
        }
    }
}
