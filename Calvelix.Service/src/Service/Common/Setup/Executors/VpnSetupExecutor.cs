/*
 * Runs the VPN setup executable as a child process, passing a command string and any analytics
 * properties as extra arguments. The result is success only when the process starts and reports
 * exit code 0. The start call, which returns the exit code through an out parameter, runs inside
 * Task.Run.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FluentResults;
using Calvelix.Service.Common.Setup.Options;
using Calvelix.Utilities.SystemProcesses;

namespace Calvelix.Service.Common.Setup.Executors;

public class VpnSetupExecutor(IProcessStarter processStarter, VpnSetupOptions options) : IVpnSetupExecutor
{
    private const int SuccessCode = 0;
    private static readonly IReadOnlyDictionary<string, string> _emptyAnalyticProperties =
        new Dictionary<string, string>();

    private readonly IProcessStarter _processStarter = processStarter;
    private readonly VpnSetupOptions _options = options;

    /// <summary>
    /// Delegates to the two-argument overload with an empty property set, so only the command
    /// reaches the process.
    /// </summary>
    public async Task<Result> Execute(string command)
    {
        return await Execute(command, _emptyAnalyticProperties);
    }

    public async Task<Result> Execute(string command, IReadOnlyDictionary<string, string> analyticProperties)
    {
        var vpnSetupResult = await Task.Run(() => 
        {
            var processStartInfo = CreateProcessStartInfo(command, analyticProperties);
            var started = _processStarter.TryStart(processStartInfo, out var exitCode);
            // A process that failed to start counts as a failure whatever exitCode holds.
            var wasSuccess = started && exitCode == SuccessCode;

            return Result.OkIf(wasSuccess, string.Empty);
        });
        
        return vpnSetupResult;
    }

    private System.Diagnostics.ProcessStartInfo CreateProcessStartInfo(string command,
        IReadOnlyDictionary<string, string> analyticProperties)
    {
        // A null command becomes an empty argument string, and any analytics part is appended
        // after a single space.
        var processArguments = command ?? string.Empty;
        var analyticsArgument = BuildAnalyticsArgument(analyticProperties);

        if (!string.IsNullOrEmpty(analyticsArgument))
        {
            processArguments = $"{processArguments} {analyticsArgument}";
        }

        return new System.Diagnostics.ProcessStartInfo(_options.VpnSetupExePath, processArguments);
    }

    private static string BuildAnalyticsArgument(IReadOnlyDictionary<string, string>? analyticProperties)
    {
        // A null dictionary falls back to the shared empty one, so no argument is produced.
        analyticProperties ??= _emptyAnalyticProperties;

        // Each pair becomes property:Key-Value, and the parts are joined by spaces, e.g. {src:
        // tray, lang: en} gives "property:src-tray property:lang-en".
        var argumentParts = analyticProperties.Select(p => $"property:{p.Key}-{p.Value}");
        return string.Join(' ', argumentParts);
    }
}
