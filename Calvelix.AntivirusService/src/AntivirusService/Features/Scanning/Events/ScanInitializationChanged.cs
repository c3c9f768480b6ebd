/*
 * Immutable in-process event holding the scan initialization step reached, with its value fixed at
 * construction.
 */
using Calvelix.AntivirusService.Contracts.Scanning.Models;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.Scanning.Events;

public class ScanInitializationChanged(InitializationStep currentStep) : IEvent
{
    public InitializationStep CurrentStep { get; } = currentStep;
}
