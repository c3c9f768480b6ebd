/*
 * Transport a DNS query used, passed to the resolution failure notifier.
 */
namespace Calvelix.Infrastructure.Networking.DnsService.Models;

public enum DnsProtocol
{
    Doh,
    Udp
}
