/*
 * Callback contract that passes a single boolean state to its listener synchronously.
 */
namespace Calvelix.Domain.Settings.Events
{
    public interface IListenWebsitesWhitelisterStatusChanged
    {
        void OnWebsitesWhitelisterStatusChanged(bool isOn);
    }
}
