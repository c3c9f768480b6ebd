/*
 * Callback contract the service uses to push OpenVPN state changes and errors to the client; both
 * calls are one-way, so the service never waits for the client.
 */
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.ServiceContracts.VPN.OpenVPN.Models;
using System.ServiceModel;

namespace Calvelix.ServiceContracts.VPN.OpenVPN
{
    [ServiceContract]
    public interface IOpenVpnEventsCallback
    {
        [OperationContract(IsOneWay = true)]
        void OnStateChanged(VPN.Models.VpnConnection args);
        [OperationContract(IsOneWay = true)]
        void OnErrorOccured(OpenVpnErrorOccuredArgs args);
    }
}
