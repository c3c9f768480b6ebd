/*
 * Listener that receives, as a bool, whether the NoBorders setting is enabled.
 */
namespace Calvelix.Domain.Settings.Events
{
    public interface IListenNoBorderStatus
    {
        void OnNoBordersStatusChanged(bool isEnabled);
    }
}
