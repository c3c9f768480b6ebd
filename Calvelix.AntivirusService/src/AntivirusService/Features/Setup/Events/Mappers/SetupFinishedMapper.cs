/*
 * Maps the internal SetupFinished event to the contract event. The success and reboot flags and
 * the previous finish time are copied unchanged. The current and previous installation results are
 * each translated through InstallationResultMapper, because the contract uses its own
 * installation-result representation.
 */
using Calvelix.AntivirusService.Contracts.Setup.Events;
using Calvelix.AntivirusService.Features.Setup.Mappers;
using Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.Setup.Events.Mappers;

public class SetupFinishedMapper : EventMapper<SetupFinished, Contracts.Setup.Events.SetupFinished>
{
    protected override Contracts.Setup.Events.SetupFinished MapInternal(SetupFinished @event)
    {
        return new Contracts.Setup.Events.SetupFinished
        {
            WasSuccess = @event.WasSuccess,
            IsRebootNeeded = @event.IsRebootNeeded,
            Result = InstallationResultMapper.MapToInstallationResult(@event.Result),
            PreviousInstallationResult =
                InstallationResultMapper.MapToInstallationResult(@event.PreviousInstallationResult),
            PreviousInstallationFinishedAt = @event.PreviousInstallationFinishedAt,
        };
    }
}
