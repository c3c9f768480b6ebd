/*
 * Blocks or allows IPv6 in two independent ways. One is netsh firewall rules, all added under one
 * rule name and covering the whole IPv6 address range. The other is switching the ms_tcpip6
 * binding of one network adapter through CIM. Netsh calls report only an exit code, which is
 * mapped to a FluentResults success when it is 0. Unblocking first asks netsh to show the rule and
 * deletes it only when that succeeds. Adapter methods query MSFT_NetAdapterBindingSettingData,
 * then read or write its Enabled property.
 */
using FluentResults;
using Microsoft.Management.Infrastructure;
using NLog;
using Calvelix.ServiceContracts.VPN;
using Calvelix.Utilities.Cim;
using Calvelix.Utilities.SystemProcesses;
using Calvelix.Utilities.Windows.Analytics;

namespace Calvelix.Service.VPN;

public class IPv6 : IIPv6
{
    private readonly IProcessHelper _processHelper;
    private readonly IAnalyticsLogger _analyticsLogger;

    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

    private const string NetShell = "netsh";
    private const string RuleName = "Calvelix Block All IPv6";
    private const string Ipv6RangeForAllAddresses = "0:0:0:0:0:0:0:0-ffff:ffff:ffff:ffff:ffff:ffff:ffff:ffff";
    private const string DeleteIPv6BlockFilterCommand = $"advfirewall firewall delete rule \"{RuleName}\"";
    private const string ShowRuleCommand = $"advfirewall firewall show rule \"{RuleName}\"";

    public IPv6(IProcessHelper processHelper, IAnalyticsLogger analyticsLogger)
    {
        _processHelper = processHelper;
        _analyticsLogger = analyticsLogger;
    }

    public async Task<Result> TryToEnableIPv6()
    {
        var result = await UnblockIPv6();
        return result == 0 ? Result.Ok() : Result.Fail($"Failed to enable IPv6. Error code: {result}");
    }

    public Result TryToDisableIpv6OnNetworkAdapter(Guid adapterId)
    {
        return ToggleIpv6OnNetworkAdapter(false, adapterId);
    }

    public Result TryToEnableIpv6OnNetworkAdapter(Guid adapterId)
    {
        return ToggleIpv6OnNetworkAdapter(true, adapterId);
    }

    public Result<bool> IsIpv6Enabled(Guid adapterId)
    {
        var result = GetIpv6CimInstances(adapterId);
        if (result.IsFailed)
        {
            // The null-forgiving access assumes a failed result carries at least one error.
            return Result.Fail($"Failed to get Ipv6 adapter status: {adapterId}, with error {result.Errors.FirstOrDefault()!.Message}");
        }

        // Only the first matching instance is read; a missing or null Enabled value counts as
        // disabled.
        var isEnabled = (bool?)result.Value.First().CimInstanceProperties["Enabled"]?.Value ?? false;
        return Result.Ok(isEnabled);
    }

    public async Task<Result> TryToDisableIPv6()
    {
        // Both directions are always attempted, even if the outbound rule fails.
        var outResult = await BlockIPv6("out");
        var inResult = await BlockIPv6("in");

        // OR-ing the exit codes fails the call if either is nonzero, but the reported code can
        // match neither; for example, codes 2 and 1 give 3.
        var result = outResult | inResult;

        return result == 0 ? Result.Ok() : Result.Fail($"Failed to disable IPv6. Error code: {result}");
    }

    private async Task<int> UnblockIPv6()
    {
        // Any nonzero exit from the show command is treated as no rule, and 0 is returned so
        // enabling reports success.
        if (!await CheckIfRulesExist())
        {
            _logger.Info("No blocks were found.");
            _logger.Info("Skipping unblocking IPv6.");
            return 0;
        }
        _logger.Info("Unblocking IPv6.");
        return await _processHelper.Execute(NetShell, DeleteIPv6BlockFilterCommand, OutputReceived, ErrorReceived);

        // The output and error text are ignored; only the exit code decides the result.
        void OutputReceived(string _)
        {
        }

        void ErrorReceived(string _)
        {
        }
    }

    /// <summary>
    /// No existing rule is checked first, so repeated calls add more rules under the same name.
    /// </summary>
    private async Task<int> BlockIPv6(string direction)
    {
        _logger.Info($"Blocking IPv6. Direction: {direction}");
        var command = GetBlockIPv6Command(RuleName, direction, Ipv6RangeForAllAddresses);
        return await _processHelper.Execute(NetShell, command, OutputReceived, ErrorReceived);

        void OutputReceived(string _)
        {
        }

        void ErrorReceived(string _)
        {
        }
    }

    private async Task<bool> CheckIfRulesExist()
    {
        int exitCode = await _processHelper.Execute(NetShell, ShowRuleCommand,
            (string _) => { }, (string errorData) =>
        {
            string noRulesSet = "No rules match the specified criteria";
            // The expected no-match message is logged as info, and any other error text as a
            // warning.
            if (errorData.Contains(noRulesSet))
            {
                _analyticsLogger.LogInfo(noRulesSet);
            }
            else
            {
                _analyticsLogger.LogWarning(errorData);
            }
        });

        return exitCode == 0;
    }

    private static string GetBlockIPv6Command(string ruleName, string direction, string ipv6Range)
    {
        // With protocol=any and a remote range of every IPv6 address, all IPv6 traffic in the
        // given direction is blocked.
        return $"advfirewall firewall add rule name=\"{ruleName}\" dir={direction} action=block protocol=any remoteip={ipv6Range}";
    }

    private static Result ToggleIpv6OnNetworkAdapter(bool isEnabled, Guid adapterId)
    {
        var instance = GetIpv6CimInstances(adapterId);
        if (instance.IsFailed)
        {
            return Result.Fail($"Disable Ipv6 Failed to find network adapter: {adapterId}, with error {instance.Errors.FirstOrDefault()!.Message}");
        }

        var adapter = instance.Value.First();
        // The change is made on the in-memory instance and takes effect only when
        // ModifyCimInstance writes it back.
        adapter.CimInstanceProperties["Enabled"].Value = isEnabled;
        return CimInstanceProvider.ModifyCimInstance(adapter);
    }
    
    private static Result<List<CimInstance>> GetIpv6CimInstances(Guid adapterId)
    {
        const string cimNamespace = "root\\StandardCimv2";
        // The triple braces produce literal braces around the GUID, so the filter reads like
        // '{xxxxxxxx-xxxx-...}::ms_tcpip6'.
        var query = $"SELECT * FROM MSFT_NetAdapterBindingSettingData WHERE InstanceID = '{{{adapterId}}}::ms_tcpip6' AND ComponentID = 'ms_tcpip6'";
        return CimInstanceProvider.GetCimInstances(cimNamespace, query);
    }
}
