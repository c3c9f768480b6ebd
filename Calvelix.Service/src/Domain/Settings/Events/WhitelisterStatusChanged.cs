/*
 * Immutable event telling whether the whitelister is switched on or off.
 */
namespace Calvelix.Domain.Settings.Events
{
    public class WhitelisterStatusChanged
    {
        private readonly bool isOn;

        public WhitelisterStatusChanged(bool isOn)
        {
            this.isOn = isOn;
        }

        public bool IsOn => isOn;
    }
}
