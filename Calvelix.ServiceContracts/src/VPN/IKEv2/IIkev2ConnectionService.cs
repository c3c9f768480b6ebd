/*
 * Duplex WCF contract for IKEv2 connections: the client calls the service, and the service sends
 * state changes and errors back through IIkev2EventsCallback, so a client must open the channel
 * with an implementation of it.
 */
using Calvelix.ServiceContracts.VPN.IKEv2.Models;
using Calvelix.ServiceContracts.VPN.Models;
using System.ServiceModel;
using System.Threading.Tasks;
namespace Calvelix.ServiceContracts.VPN.IKEv2
{

  [ServiceContract(CallbackContract = typeof(IIkev2EventsCallback))]
  public interface IIkev2ConnectionService
  {
    /// <summary>
    /// One-way, as are Disconnect and RegisterCallback: the call returns without a reply, so
    /// outcomes come through the callbacks or GetCurrentConnection.
    /// </summary>
    [OperationContract(IsOneWay = true)]
    Task Connect(Ikev2Entry connection, bool isRestricted, int currentProtocol);
    [OperationContract(IsOneWay = true)]
    Task Disconnect();
    [OperationContract(IsOneWay = true)]
    Task RegisterCallback();
    [OperationContract(IsOneWay = false)]
    Task<VPN.Models.VpnConnection> GetCurrentConnection();
  }

  [ServiceContract]
  public interface IIkev2EventsCallback
  {
    [OperationContract(IsOneWay = true)]
    void OnStateChanged(VPN.Models.VpnConnection args);
    [OperationContract(IsOneWay = true)]
    void OnErrorOccured(Ikev2ErrorOccuredArgs args);
  }
}
