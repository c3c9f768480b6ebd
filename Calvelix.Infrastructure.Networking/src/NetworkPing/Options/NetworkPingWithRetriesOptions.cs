using System;

namespace Calvelix.Infrastructure.Networking.NetworkPing.Options;

/// <summary>
/// Hosts to ping, how many retries follow the first round, and the timeout of each round by its
/// index (the last one serves every later round).
/// </summary>
public record NetworkPingWithRetriesOptions
{
    public required string[] PingHosts { get; init; }

    public required int PingRetries { get; init; }

    public required TimeSpan[] PingTimeouts { get; init; }
}
