/*
 * Forwards each change of scan initialization step to the contract event, copying the current step
 * unchanged.
 */
using Calvelix.AntivirusService.Contracts.Scanning.Events;
using Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.Scanning.Events.Mappers;

public class ScanInitializationChangedMapper : EventMapper<ScanInitializationChanged, Contracts.Scanning.Events.ScanInitializationChanged>
{
    /// <summary>
    /// The step is passed through as it is, and mapping adds no ordering or validation of steps.
    /// </summary>
    protected override Contracts.Scanning.Events.ScanInitializationChanged MapInternal(ScanInitializationChanged @event)
    {
        return new Contracts.Scanning.Events.ScanInitializationChanged
        {
            CurrentStep = @event.CurrentStep
        };
    }
}
