/*
 * Lists two TLS options without explicit values, so Auth is 0 and Crypt is 1.
 */
namespace Calvelix.ServiceContracts.VPN.OpenVPN.Models;

public enum TlsType
{
  Auth,
  Crypt
}
