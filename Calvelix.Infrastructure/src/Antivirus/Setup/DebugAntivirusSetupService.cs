/*
 * Stands in for the real setup service by checking for a running process named
 * Calvelix.AntivirusService rather than an installed Windows service. Starting is a no-op, and
 * waiting polls for that process.
 */
using System.Diagnostics;
using Calvelix.AntivirusService.Contracts.Setup.Models;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Infrastructure.Antivirus.Setup.Models;
using Calvelix.Utilities;

namespace Calvelix.Infrastructure.Antivirus.Setup; 

public class DebugAntivirusSetupService : IAntivirusSetupService
{
    private static readonly TimeSpan _delayTime = TimeSpan.FromMilliseconds(100);

    private readonly ISetupClient _setupClient;

    public DebugAntivirusSetupService(ISetupClient setupClient)
    {
        _setupClient = setupClient;
    }

    public async Task<SetupState> GetSetupState()
    {
        if (GetAntivirusProcess() == null)
        {
            return SetupState.NotSetup;
        }
        
        var state = (await _setupClient.GetSetupState()).GetValueOrDefault(EngineSetupState.Setup);
        return state switch
        {
            EngineSetupState.NotSetup => SetupState.NotSetup,
            EngineSetupState.RepairNeeded => SetupState.SetupRepairRequired,
            _ => SetupState.Setup,
        };
    }

    public bool IsServiceInstallationRequired()
    {
        return GetAntivirusProcess() == null;
    }

    public void StartServiceIfRequired()
    {

    }

    public async Task<bool> WaitUntilRunning(TimeSpan timeout)
    {
        var timeSpent = TimeSpan.Zero;
        // Each poll adds 100 ms of delay to the count, not measured time. With a 250 ms timeout
        // the checks run at 0, 100 and 200, and the loop ends at 300. A zero timeout returns false
        // at once.
        while (timeSpent < timeout)
        {
            if (GetAntivirusProcess() != null)
            {
                return true;
            }

            await Task.Delay(_delayTime);
            timeSpent = timeSpent.Add(_delayTime);
        }

        return false;
    }

    private static Process? GetAntivirusProcess()
    {
        return Process.GetProcessesByName("Calvelix.AntivirusService").FirstOrDefault();
    }
}
