/*
 * A serializable error code and message for an OpenVPN failure; both are set once in the
 * constructor and have private setters.
 */
using System.Runtime.Serialization;

namespace Calvelix.ServiceContracts.VPN.OpenVPN.Models
{
    [DataContract]
    public class OpenVpnError
    {
        public OpenVpnError(int errorCode, string errorMsg)
        {
            ErrorCode = errorCode;
            ErrorMsg = errorMsg;
        }

        [DataMember] public int ErrorCode { get; private set; }

        [DataMember] public string ErrorMsg { get; private set; }
    }
}
