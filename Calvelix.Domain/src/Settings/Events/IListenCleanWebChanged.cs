/*
 * Listener that receives the CleanWeb status as an on/off bool.
 */
namespace Calvelix.Domain.Settings.Events
{
    public interface IListenCleanWebChanged
    {
        void OnCleanWebStatusChanged(bool isOn);
    }
}
