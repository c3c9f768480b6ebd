/*
 * Message carrying the VpnSetting to show, fixed at construction.
 */
namespace Calvelix.Home.Messages
{
    public sealed class ShowVpnSettingsMessage
    {
        public ShowVpnSettingsMessage(VpnSetting setting)
        {
            this.VpnSetting = setting;
        }

        public VpnSetting VpnSetting { get; }
    }
}
