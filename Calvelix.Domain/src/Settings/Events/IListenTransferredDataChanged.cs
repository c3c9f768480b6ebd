/*
 * Listener that receives a bool flag telling whether the transferred data changed.
 */
namespace Calvelix.Domain.Settings.Events
{
    public interface IListenTransferredDataChanged
    {
        void OnTransferredDataChanged(bool isChanged);
    }
}
