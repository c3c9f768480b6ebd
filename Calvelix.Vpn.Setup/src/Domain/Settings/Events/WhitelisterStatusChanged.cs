/*
 * Event payload carrying one on/off flag, set in the constructor and read through IsOn.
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
