/*
 * Callback contract that passes a single boolean state to implementers and returns void.
 */
namespace Calvelix.Domain.Settings.Events
{
    public interface IListenReverseWhitelisterStatusChanged
    {
        void OnReverseWhitelisterStatusChanged(bool isOn);
    }
}
