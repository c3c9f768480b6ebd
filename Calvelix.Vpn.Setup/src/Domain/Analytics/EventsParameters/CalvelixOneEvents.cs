/*
 * Action string for the case where CalvelixOne is not purchased, with its Antivirus label, for
 * analytics events.
 */
namespace Calvelix.Domain.Analytics.EventsParameters
{
    public static class CalvelixOneEvents
    {
        public static class Actions
        {
            public const string CalvelixOneNotPurchased = "CalvelixOneNotPurchased";
        }

        public static class Labels
        {
            public const string Antivirus = "Antivirus";
        }
    }
}
