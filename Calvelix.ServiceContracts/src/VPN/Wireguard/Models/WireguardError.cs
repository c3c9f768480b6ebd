/*
 * A serializable error code and message for a Wireguard failure; it has the same shape as
 * OpenVpnError but is a separate type.
 */
using System.Runtime.Serialization;

namespace Calvelix.ServiceContracts.VPN.Wireguard.Models
{
    [DataContract]
    public class WireguardError
    {
        public WireguardError(int errorCode, string errorMsg)
        {
            ErrorCode = errorCode;
            ErrorMsg = errorMsg;
        }

        [DataMember]
        public int ErrorCode { get; private set; }

        [DataMember]
        public string ErrorMsg { get; private set; }
    }
}
