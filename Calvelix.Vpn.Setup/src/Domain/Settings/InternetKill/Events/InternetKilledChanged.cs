/*
 * Immutable event message carrying one flag, IsKilled, fixed when the object is constructed.
 */
namespace Calvelix.Domain.Settings.InternetKill.Events {
    public class InternetKilledChanged {
        private readonly bool _isKilled;

        public InternetKilledChanged(bool isKilled) {
            _isKilled = isKilled;
        }

        public bool IsKilled => _isKilled;
    }
}
