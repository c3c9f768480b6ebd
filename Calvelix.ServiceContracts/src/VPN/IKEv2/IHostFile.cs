/*
 * Plain interface that writes an IP and connection name for a Location, and deletes them again.
 */
using Calvelix.ServiceContracts.VPN.Models;

namespace Calvelix.ServiceContracts.VPN.IKEv2
{
  public interface IHostFile
  {
    void WriteIpAndConnectionName(bool isRestricted, Location location);
    void DeleteIpAndConnectionName();
  }
}
