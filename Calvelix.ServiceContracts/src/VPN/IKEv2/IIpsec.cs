/*
 * Plain interface that adds IPsec configuration for a named entry; it is not exposed over WCF.
 */
using System.Threading.Tasks;

namespace Calvelix.ServiceContracts.VPN.IKEv2
{
  public interface IIpsec
  {
    Task AddIpsecConfigurations(string entryName);
  }
}
