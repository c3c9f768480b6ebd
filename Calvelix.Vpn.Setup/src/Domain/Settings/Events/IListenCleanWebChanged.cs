/*
 * Callback contract that receives one boolean on/off flag and returns nothing.
 */
namespace Calvelix.Domain.Settings.Events
{
    public interface IListenCleanWebChanged
    {
        void OnCleanWebStatusChanged(bool isOn);
    }
}
