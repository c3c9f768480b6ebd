/*
 * Immutable event message whose single IsStrict flag, set in the constructor, reports the
 * kill-switch option.
 */
namespace Calvelix.Domain.Settings.InternetKill.Events {
    public class KillSwitchOptionChanged {
        private readonly bool _isStrict;
        
        public KillSwitchOptionChanged(bool isStrict) {
            _isStrict = isStrict;
        }

        public bool IsStrict => _isStrict;
    }
}
