/*
 * Callback contract whose single method receives a boolean change flag and returns void.
 */
namespace Calvelix.Domain.Settings.Events
{
    public interface IListenTransferredDataChanged
    {
        void OnTransferredDataChanged(bool isChanged);
    }
}
