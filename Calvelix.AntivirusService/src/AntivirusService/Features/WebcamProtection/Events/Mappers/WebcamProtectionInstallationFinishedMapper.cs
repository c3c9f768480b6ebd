using Calvelix.AntivirusService.Contracts.WebcamProtection.Models;
using ContractEvents = Calvelix.AntivirusService.Contracts.WebcamProtection.Events;
using Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.WebcamProtection.Events.Mappers;

/// <summary>
/// Each process using the webcam goes out as its id and path.
/// </summary>
public class WebcamProtectionInstallationFinishedMapper : EventMapper<WebcamProtectionInstallationFinished, ContractEvents.WebcamProtectionInstallationFinished>
{
    protected override ContractEvents.WebcamProtectionInstallationFinished MapInternal(WebcamProtectionInstallationFinished @event) =>
        new()
        {
            Status = @event.Status,
            FailureReason = @event.FailureReason,
            OtherAntivirusProducts = @event.OtherAntivirusProducts,
            ProcessesUsingWebcam = @event.ProcessesUsingWebcam
                .Select(p => new ProcessWebcamUsage { ProcessId = p.Id, AppPath = p.Path })
                .ToArray(),
            HasWebcamDevices = @event.HasWebcamDevices
        };
}
