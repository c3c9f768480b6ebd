/*
 * WCF contract for app-based split tunneling; every call is request-reply, so the client waits for
 * the int result, whose meaning the contract leaves open.
 */
using System.ServiceModel;
using System.Threading.Tasks;

namespace Calvelix.ServiceContracts.SplitTunneling
{
    [ServiceContract]
    public interface IAppSplitTunnelingService
    {
        [OperationContract(IsOneWay = false)]
        Task<int> EnableAppSplitTunnel(string[] apps);

        [OperationContract(IsOneWay = false)]
        Task<int> DisableAppSplitTunnel();

        [OperationContract(IsOneWay = false)]
        Task<int> StopDriver();
    }
}
