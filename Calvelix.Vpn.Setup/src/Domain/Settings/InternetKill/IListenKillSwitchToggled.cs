/*
 * Callback contract that receives one boolean toggle state and returns void.
 */
namespace Calvelix.Domain.Settings.InternetKill
{
    public interface IListenKillSwitchToggled
    {
        void OnKillSwitchToggled(bool isOn);
    }
}
