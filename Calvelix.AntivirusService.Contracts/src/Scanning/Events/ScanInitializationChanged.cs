/*
 * Wraps a single settable InitializationStep value exposed as CurrentStep.
 */
using Calvelix.AntivirusService.Contracts.Scanning.Models;

namespace Calvelix.AntivirusService.Contracts.Scanning.Events;

public class ScanInitializationChanged
{
    public InitializationStep CurrentStep { get; set; }
}
