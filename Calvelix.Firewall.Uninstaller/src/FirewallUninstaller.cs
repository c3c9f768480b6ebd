/*
 * Removes the firewall by handing seven fixed identities to the native removal wrapper.
 */
using System;
using System.Threading.Tasks;

namespace Calvelix.Firewall.Uninstaller
{
    public class FirewallUninstaller : IFirewallUninstaller
    {
        public async Task RemoveCalvelixFirewall()
        {
            // The order is positional: the dynamic engine fills the first slot and the four layers
            // fill the next four. The static engine and the kill switch layer come last.
            await UninstallerNativeMethods.RemoveFirewallFilters(
                Utilities.Firewall.FirewallEngines.DynamicFirewallEngine,
                Utilities.Firewall.FirewallLayer.LocalNetworkVisibility,
                Utilities.Firewall.FirewallLayer.MaliciousLocalNetworkVisibility,
                Utilities.Firewall.FirewallLayer.DnsLeakProtectionLayer,
                Utilities.Firewall.FirewallLayer.InterfaceLeakProtectionLayer,
                Utilities.Firewall.FirewallEngines.StaticFirewallEngine,
                Utilities.Firewall.FirewallLayer.KillSwitchLayer);
        }
    }
}
