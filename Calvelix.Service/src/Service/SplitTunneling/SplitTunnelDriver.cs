/*
 * Checks and starts the driver named in SplitTunnelOptions.DriverName. The running check reads
 * driver details from IDriverProvider, and starting runs "sc.exe start" in a hidden window.
 */
using System.Diagnostics;
using System.Threading.Tasks;
using NLog;
using Calvelix.Service.Application.Options;
using Calvelix.Service.Features.Bypasser.SystemErrors;
using Calvelix.Utilities.OperatingSystem;
using Calvelix.Utilities.SystemProcesses;

namespace Calvelix.Service.SplitTunneling
{
    public class SplitTunnelDriver : IAppSplitTunnelDriver
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        private readonly IProcessHelper _processHelper;
        private readonly IDriverProvider _driverProvider;
        private readonly SplitTunnelOptions _splitTunnelOptions;

        private const string ScExe = "sc.exe";

        public SplitTunnelDriver(IProcessHelper processHelper, IDriverProvider driverProvider, SplitTunnelOptions splitTunnelOptions)
        {
            _processHelper = processHelper;
            _driverProvider = driverProvider;
            _splitTunnelOptions = splitTunnelOptions;
        }

        public bool IsDriverRunning()
        {
            var driverDetails = _driverProvider.GetDriverDetails(_splitTunnelOptions.DriverName);
            // A failed lookup counts as not running instead of throwing, so callers fall through
            // to StartDriver.
            return driverDetails.IsSuccess && driverDetails.Value.IsRunning();
        }

        public async Task<int> StartDriver()
        {
            var exitCode = await _processHelper.RunProcess(ScExe, $"start {_splitTunnelOptions.DriverName}",
                a => _logger.Info(a),
                (a, b) => _logger.Error(a, b),
                ProcessWindowStyle.Hidden);

            // The "already running" exit code maps to 0, so a redundant start counts as success,
            // and any other nonzero code is passed through.
            return exitCode == (int)SystemErrorCode.ServiceAlreadyRunning ? 0 : exitCode;
        }
    }
}
