/*
 * Immutable event message carrying the kill switch's new on/off state as IsOn.
 */
namespace Calvelix.Domain.Settings.InternetKill.Events {
    public class KillSwitchToggled {
        private readonly bool _isOn;

        public KillSwitchToggled(bool isOn) {
            _isOn = isOn;
        }

        public bool IsOn => _isOn;
    }
}
