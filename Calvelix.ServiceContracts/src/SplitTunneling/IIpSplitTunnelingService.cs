/*
 * Request-reply WCF contract for IP-based split tunneling, with the same shape as the app-based
 * one.
 */
using System.ServiceModel;
using System.Threading.Tasks;

namespace Calvelix.ServiceContracts.SplitTunneling
{
    [ServiceContract]
    public interface IIpSplitTunnelingService
    {
        [OperationContract(IsOneWay = false)]
        Task<int> EnableIpSplitTunnel(string[] ips);

        [OperationContract(IsOneWay = false)]
        Task<int> DisableIpSplitTunnel();

        /// <summary>
        /// Same signature as the app contract's StopDriver, so a class implementing both shares one
        /// method unless it implements them explicitly.
        /// </summary>
        [OperationContract(IsOneWay = false)]
        Task<int> StopDriver();
    }
}
