/*
 * Listener that receives the number of tickets sent so far.
 */
namespace Calvelix.Domain.Settings.Events
{
    public interface IListenTicketsSentNumberChanged
    {
        void OnTicketsSentNumberChanged(int times);
    }
}
