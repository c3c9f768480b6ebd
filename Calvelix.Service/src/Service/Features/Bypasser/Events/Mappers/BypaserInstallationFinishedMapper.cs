/*
 * Turns the internal installation-finished event into the service-contract record of the same
 * name, copying the success flag. The alias tells the two same-named types apart.
 */
using Calvelix.Service.Messaging;

namespace Calvelix.Service.Features.Bypasser.Events.Mappers;

using SplitTunneling = Calvelix.ServiceContracts.SplitTunneling;

public class BypaserInstallationFinishedMapper : VpnEventMapper<BypasserInstallationFinished, ServiceContracts.SplitTunneling.BypasserInstallationFinished>
{
    protected override ServiceContracts.SplitTunneling.BypasserInstallationFinished MapInternal(
        BypasserInstallationFinished @event)
    {
        return new SplitTunneling.BypasserInstallationFinished
        {
            WasSuccess = @event.WasSuccess
        };
    }
}
