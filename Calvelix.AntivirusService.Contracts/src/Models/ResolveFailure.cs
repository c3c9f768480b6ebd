/*
 * Pairs a threat id with the error that stopped its resolution.
 */
namespace Calvelix.AntivirusService.Contracts.Models
{
    public class ResolveFailure
    {
        public int ThreatId { get; set; }
        public ResolveError Error { get; set; }
    }
}
