/*
 * Installs or starts the bypasser by handing a command-line switch to the shared setup executor.
 * Each run is tagged with the service as its trigger source, and the executor's FluentResults
 * outcome is returned unchanged.
 */
using FluentResults;
using Calvelix.Service.Common.Setup.Executors;
using Calvelix.Utilities.Windows.Analytics;

namespace Calvelix.Service.Features.Bypasser.Setup;

public class ExeBypasserSetup : IBypasserSetup
{
    private readonly IVpnSetupExecutor _vpnSetupExecutor;

    public ExeBypasserSetup(IVpnSetupExecutor vpnSetupExecutor)
    {
        _vpnSetupExecutor = vpnSetupExecutor;
    }

    public async Task<Result> InstallBypasser()
    {
        return await _vpnSetupExecutor.Execute("--install-bypasser", new PropertyDictionary
        {
            ["trigger_source"] = "vpn_service"
        });
    }

    /// <summary>
    /// Follows the same path as installation, only with the start switch.
    /// </summary>
    public async Task<Result> StartBypasser()
    {
        return await _vpnSetupExecutor.Execute("--start-bypasser", new PropertyDictionary
        {
            ["trigger_source"] = "vpn_service"
        });
    }
}
