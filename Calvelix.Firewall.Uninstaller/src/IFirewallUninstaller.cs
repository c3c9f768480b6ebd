/*
 * Contract for removing the firewall, awaited as a single Task.
 */
using System.Threading.Tasks;

namespace Calvelix.Firewall.Uninstaller
{
    public interface IFirewallUninstaller
    {
        Task RemoveCalvelixFirewall();
    }
}
