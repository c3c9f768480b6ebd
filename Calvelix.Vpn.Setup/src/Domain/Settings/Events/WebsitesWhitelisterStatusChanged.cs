/*
 * Event payload carrying a single on/off flag, set once in the constructor and read through IsOn.
 */
namespace Calvelix.Domain.Settings.Events
{
    public class WebsitesWhitelisterStatusChanged
    {
        private readonly bool isOn;

        public WebsitesWhitelisterStatusChanged(bool isOn)
        {
            this.isOn = isOn;
        }

        public bool IsOn => isOn;
    }
}
