/*
 * Immutable pair of a flag and a DNS address list, with no serialization attributes.
 */
using System.Collections.Generic;

namespace Calvelix.ServiceContracts.VPN.IKEv2.Models
{
  public class DnsAddress
  {
    public DnsAddress(bool isDnsServersDynamicallyAdded, List<string> dnsAddresses)
    {
      IsDnsServersDynamicallyAdded = isDnsServersDynamicallyAdded;
      // Stores the caller's list reference, so later changes to that list show through here.
      DnsAddresses = dnsAddresses;
    }
    public bool IsDnsServersDynamicallyAdded { get; }
    public List<string> DnsAddresses { get; }
  }
}
