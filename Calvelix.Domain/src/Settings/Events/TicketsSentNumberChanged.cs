/*
 * Immutable event record carrying the tickets-sent count, required at creation.
 */
namespace Calvelix.Domain.Settings.Events
{
    public record TicketsSentNumberChanged
    {
        public required int Number
        {
            get;
            init;
        }
    }
}
