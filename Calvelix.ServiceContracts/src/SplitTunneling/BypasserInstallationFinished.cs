/*
 * Record with one optional flag that stays false when not set; it does not implement IEvent.
 */
namespace Calvelix.ServiceContracts.SplitTunneling;

public record BypasserInstallationFinished
{
    public bool WasSuccess { get; init; }
}
