using System.Net;
using System.Net.NetworkInformation;

namespace Calvelix.Infrastructure.Networking.NetworkPing.Models;

/// <summary>
/// The parts of a ping reply that callers read.
/// </summary>
public record PingResponse
{
    public IPStatus Status { get; init; }

    public IPAddress Address { get; init; }

    public long RoundtripTime { get; init; }
}
