/*
 * Plain interface, not a WCF contract, for saving, restoring and replacing the DNS settings of a
 * named entry.
 */
using System.Threading.Tasks;

namespace Calvelix.ServiceContracts.VPN.IKEv2
{
  public interface IDns
  {
    Task SaveUserDnsSettings(string entryName);
    Task RestoreUserDnsSettings(string entryName);
    Task ReplaceDnsSettings(string entryName);
    Task ChangeToCleanWebDnsForIkev2Entry(string entryName);
  }
}
