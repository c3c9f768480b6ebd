/*
 * Pairs a threat id with a ResolveError value, with no logic.
 */
namespace Calvelix.AntivirusService.Contracts.Quarantine.Models;

public class ResolveFailure
{
    public int ThreatId { get; set; }
    public ResolveError Error { get; set; }
}
