/*
 * Settings for periodic network checks: the check interval, the ICMP hosts and per-ping timeout,
 * and the HTTP fallback hosts.
 */
using System;

namespace Calvelix.Infrastructure.Network;

public class NetworkOptions
{
    public TimeSpan NetworkCheckInterval { get; set; }
    public string[]? NetworkCheckHosts { get; set; }
    public TimeSpan NetworkCheckSinglePingTimeout { get; set; }
    public string[]? HttpNetworkCheckHosts { get; set; }
}
