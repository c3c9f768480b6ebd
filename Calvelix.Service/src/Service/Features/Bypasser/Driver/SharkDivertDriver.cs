/*
 * Checks the state of the driver named in BypasserOptions through the driver provider, and starts
 * it by running sc.exe in a hidden window.
 */
using System.Diagnostics;
using System.Threading.Tasks;
using NLog;
using Calvelix.Service.Features.Bypasser.Options;
using Calvelix.Utilities;
using Calvelix.Utilities.OperatingSystem;
using Calvelix.Utilities.SystemProcesses;
using SystemErrorCode = Calvelix.Service.Features.Bypasser.SystemErrors.SystemErrorCode;

namespace Calvelix.Service.Features.Bypasser.Driver;

public class SharkDivertDriver : ISharkDivertDriver
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
    private const string ScExe = "sc.exe";

    private readonly IProcessHelper _processHelper;
    private readonly IDriverProvider _driverProvider;
    private readonly BypasserOptions _bypasserOptions;

    public SharkDivertDriver(IProcessHelper processHelper, IDriverProvider driverProvider, BypasserOptions bypasserOptions)
    {
        _processHelper = processHelper;
        _driverProvider = driverProvider;
        _bypasserOptions = bypasserOptions;
    }

    public async Task<bool> IsDriverRunning()
    {
        // The provider lookup runs on the thread pool so the caller is not blocked. A failed
        // lookup counts as not running.
        var driverDetails = await Task.Run(() => _driverProvider.GetDriverDetails(_bypasserOptions.DriverName));

        return driverDetails.IsSuccess && driverDetails.Value.IsRunning();
    }

    public bool IsInstalled()
    {
        var result = _driverProvider.DriverExists(_bypasserOptions.DriverName);
        // A failed existence check is treated as not installed.
        return result.GetValueOrDefault(false);
    }

    public async Task<int> StartDriver()
    {
        var exitCode = await _processHelper.RunProcess(
            ScExe,
            $"start {_bypasserOptions.DriverName}",
            logMessage => _logger.Info(logMessage),
            (exception, logMessage) => _logger.Error(exception, logMessage),
            ProcessWindowStyle.Hidden);

        // sc.exe reports an already running service with an error code. That code is mapped to 0
        // so callers see success, and all other exit codes pass through unchanged.
        return exitCode == (int)SystemErrorCode.ServiceAlreadyRunning ? 0 : exitCode;
    }
}
