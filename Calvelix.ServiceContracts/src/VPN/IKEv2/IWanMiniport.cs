/*
 * Plain interface with a single parameterless operation for reinstalling WAN miniports.
 */
using System.Threading.Tasks;

namespace Calvelix.ServiceContracts.VPN.IKEv2
{
  public interface IWanMiniport
  {
    Task ReinstallWanMiniports();
  }
}
