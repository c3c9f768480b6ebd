/*
 * Plain enum with implicit values from zero, so default(Encryption) is None.
 */
namespace Calvelix.ServiceContracts.VPN.IKEv2.Models
{
  public enum Encryption
  {
    None,
    SHA256128,
    AES256,
    SHA384,
    ECP256,
    ECP384
  }
}
