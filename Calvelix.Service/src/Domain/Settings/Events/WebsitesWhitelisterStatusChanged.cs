/*
 * Immutable event telling whether the websites whitelister is switched on or off.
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
