/*
 * Duplex WCF contract for ShadowSocks connections, with state and error events sent back through
 * IShadowSocksEventsCallback. Unlike the IKEv2 contract, Connect, SwitchLocation and Disconnect
 * are request-reply, so the client waits for them and sees service faults; only RegisterCallback
 * is one-way.
 */
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.ServiceContracts.VPN.ShadowSocks.Models;
using System.ServiceModel;
using System.Threading.Tasks;

namespace Calvelix.ServiceContracts.VPN.ShadowSocks
{
    [ServiceContract(CallbackContract = typeof(IShadowSocksEventsCallback))]
    public interface IShadowSocksConnectionService
    {
        [OperationContract(IsOneWay = false)]
        Task Connect(ShadowSocksEntry connection, bool isRestricted, int currentProtocol);
        [OperationContract(IsOneWay = false)]
        Task SwitchLocation(ShadowSocksEntry connection, bool isRestricted, int currentProtocol);
        [OperationContract(IsOneWay = false)]
        Task Disconnect();
        [OperationContract(IsOneWay = true)]
        Task RegisterCallback();
        [OperationContract(IsOneWay = false)]
        Task<VPN.Models.VpnConnection> GetCurrentConnection();
    }

    [ServiceContract]
    public interface IShadowSocksEventsCallback
    {
        /// <summary>
        /// Both callbacks are one-way, so the service does not wait for the client to handle them.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void OnStateChanged(VPN.Models.VpnConnection args);
        [OperationContract(IsOneWay = true)]
        void OnErrorOccured(ShadowSocksErrorOccuredArgs args);
    }
}
