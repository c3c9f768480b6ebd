/*
 * Extension method that copies a PingReply's status, address and round-trip time into a new
 * PingResponse.
 */
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;

namespace Calvelix.Infrastructure.Networking.NetworkPing.Models;

public static class PingResponseMapper
{
    public static PingResponse Map(this PingReply pingReply) =>
        new PingResponse
        {
            Status = pingReply.Status,
            Address = pingReply.Address,
            RoundtripTime = pingReply.RoundtripTime
        };
}
