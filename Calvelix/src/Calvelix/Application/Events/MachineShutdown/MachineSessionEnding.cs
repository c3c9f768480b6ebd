/*
 * Event data carrying the WPF-reported reason the Windows session is ending.
 */
using System.Windows;

namespace Calvelix.Application.Events.MachineShutdown;

public record MachineSessionEnding
{
    public required ReasonSessionEnding Reason { get; init; }
}
