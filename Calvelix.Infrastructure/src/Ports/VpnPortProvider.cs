/*
 * Supplies the fixed set of ports to check, two UDP and three TCP, all sharing one retry policy
 * built from PortCheckOptions.
 */
using Polly;
using Polly.Retry;
using Calvelix.Infrastructure.Networking.Ports;
using Calvelix.Utilities;
using System;
using System.ComponentModel.DataAnnotations;

namespace Calvelix.Infrastructure.Ports;

public class VpnPortProvider : IPortProvider
{
    private readonly ISyncPolicy<bool> _retryPolicy;
    private readonly PortCheckOptions _options;

    public VpnPortProvider(
        PortCheckOptions options)
    {
        _options = options;
        _retryPolicy = CreateRetryPolicy(options.RetryCount, options.PortCheckTimeout);
    }

    /// <summary>
    /// Builds new Port objects on every call, so each caller gets its own instances.
    /// </summary>
    public Port[] GetPorts()
    {
        return
        [
            new UdpPort(51820, _retryPolicy, _options.PortCheckTimeout),
            new UdpPort(1194, _retryPolicy, _options.PortCheckTimeout),
            new TcpPort(1443, _retryPolicy, _options.PortCheckTimeout),
            new TcpPort(443, _retryPolicy, _options.PortCheckTimeout),
            new TcpPort(80, _retryPolicy, _options.PortCheckTimeout)
        ];
    }

    /// <summary>
    /// Counts both an exception and a false result as failure. It retries retryCount times with
    /// retryInterval between attempts, then returns false instead of throwing; with RetryCount 2, a
    /// port gets up to 3 attempts.
    /// </summary>
    private static ISyncPolicy<bool> CreateRetryPolicy(int retryCount, TimeSpan retryInterval)
        => Policy
            .Handle<Exception>()
            .OrResult(false)
            .WaitAndRetry(retryCount, _ => retryInterval)
            .WithFallback(false);
}
