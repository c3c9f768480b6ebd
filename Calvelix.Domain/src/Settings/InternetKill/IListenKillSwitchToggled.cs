/*
 * Listener that receives the kill switch on/off state after it is toggled.
 */
namespace Calvelix.Domain.Settings.InternetKill;

public interface IListenKillSwitchToggled
{
    void OnKillSwitchToggled(bool isOn);
}
