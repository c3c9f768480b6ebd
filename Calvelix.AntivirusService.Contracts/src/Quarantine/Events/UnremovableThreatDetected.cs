/*
 * Carries one name string, which is null until a caller sets it.
 */
namespace Calvelix.AntivirusService.Contracts.Quarantine.Events;

public class UnremovableThreatDetected
{
    public string Name { get; set; } = null!;
}
