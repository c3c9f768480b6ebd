/*
 * Callback contract that delivers an integer count to implementers and returns void.
 */
namespace Calvelix.Domain.Settings.Events
{
    public interface IListenTicketsSentNumberChanged
    {
        void OnTicketsSentNumberChanged(int times);
    }
}
