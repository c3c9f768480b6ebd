/*
 * Serializable pair of an error code and a message.
 */
using System.Runtime.Serialization;
namespace Calvelix.ServiceContracts.VPN.IKEv2.Models
{
  [DataContract]
  public class Ikev2Error
  {
    public Ikev2Error(int errorCode, string errorMsg)
    {
      ErrorCode = errorCode;
      ErrorMsg = errorMsg;
    }
    /// <summary>
    /// DataContractSerializer needs a setter to fill these, and the private setter keeps them fixed
    /// after construction.
    /// </summary>
    [DataMember]
    public int ErrorCode { get; private set; }
    [DataMember]
    public string ErrorMsg { get; private set; }
  }
}
