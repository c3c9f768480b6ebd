/*
 * Links a numeric threat ID to a string quarantine ID.
 */
namespace Calvelix.AntivirusService.Contracts.Threats.Events;

public class ThreatQuarantined
{
    public int ThreatId { get; set; }
    public string QuarantineId { get; set; }
}
