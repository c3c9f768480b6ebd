/*
 * WCF contract that reports and toggles two settings, a kill switch and local-network access; both
 * reads are request-reply.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
namespace Calvelix.ServiceContracts.Settings
{
  [ServiceContract]
  public interface ISettingsService
  {
    [OperationContract]
    Task<bool> IsKillSwitchEnabled();
    [OperationContract]
    Task<bool> IsLocalNetworkEnabled();
    /// <summary>
    /// One-way, like the three calls after it: the client gets no reply, so a failure here never
    /// reaches the caller.
    /// </summary>
    [OperationContract(IsOneWay = true)]
    Task EnableKillSwitch(List<string> whitelist, int shadowsocksPort);
    [OperationContract(IsOneWay = true)]
    Task DisableKillSwitch();
    [OperationContract(IsOneWay = true)]
    Task EnableLocalNetwork();
    [OperationContract(IsOneWay = true)]
    Task DisableLocalNetwork();
  }
}
