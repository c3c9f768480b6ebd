using System;
using System.Diagnostics;
using System.Net;
using System.Threading.Tasks;
using FluentResults;
using NLog;
using Calvelix.Utilities.SystemProcesses;

namespace Calvelix.Infrastructure.Networking.NetworkCommands;

/// <summary>
/// Runs netsh (Windows only); a command succeeds when netsh exits with 0.
/// </summary>
public class NetshWrapper : INetshWrapper
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    private readonly IProcessHelper _processHelper;

    public NetshWrapper(IProcessHelper processHelper)
    {
        _processHelper = processHelper;
    }

    public Task<Result> SetPrimaryDnsServer(string networkAdapterName, IPAddress dnsAddress)
    {
        // With source=static this replaces the adapter's static DNS list with this one address,
        // and validate=no skips netsh's check of the server.
        return RunNetsh($"interface ipv4 set dnsservers name=\"{networkAdapterName}\" source=static address={dnsAddress} register=primary validate=no");
    }

    public Task<Result> SetAlternativeDnsServer(string networkAdapterName, IPAddress dnsAddress)
    {
        // index=2 puts the address second, so it is meant to follow SetPrimaryDnsServer.
        return RunNetsh($"interface ipv4 add dnsservers name=\"{networkAdapterName}\" address={dnsAddress} index=2 validate=no");
    }

    public Task<Result> SetAutomaticDnsServer(string networkAdapterName)
    {
        // Returns the adapter to the DNS servers supplied by DHCP.
        return RunNetsh($"interface ipv4 set dnsservers name=\"{networkAdapterName}\" source=dhcp");
    }

    public Task<Result> LogWfpFilters(string logFilePath)
    {
        return RunNetsh($"wfp show filters file=\"{logFilePath}\"");
    }

    private async Task<Result> RunNetsh(string arguments)
    {
        try
        {
            var output = await _processHelper.RunProcess("netsh", arguments,
                (exception, message) => _logger.Error(exception, message), ProcessWindowStyle.Hidden);

            // Both output streams go into the failure text, since netsh may report on either one.
            return output.ExitCode == 0
                ? Result.Ok()
                : Result.Fail($"netsh {arguments} exited with {output.ExitCode}: {output.StandardOutput}{output.StandardError}");
        }
        catch (Exception e)
        {
            // Exceptions are logged and returned as a failed Result, never rethrown.
            _logger.Error(e, $"netsh {arguments} failed");
            return Result.Fail(new ExceptionalError(e));
        }
    }
}
