/*
 * Error code and message pair for ShadowSocks, with the same shape as Ikev2Error.
 */
using System.Runtime.Serialization;
namespace Calvelix.ServiceContracts.VPN.ShadowSocks.Models
{
    [DataContract]
    public class ShadowSocksError
    {
        public ShadowSocksError(int errorCode, string errorMsg)
        {
            ErrorCode = errorCode;
            ErrorMsg = errorMsg;
        }
        /// <summary>
        /// Private setters let DataContractSerializer fill the values, while other code can set
        /// them only through the constructor.
        /// </summary>
        [DataMember]
        public int ErrorCode { get; private set; }
        [DataMember]
        public string ErrorMsg { get; private set; }
    }
}
