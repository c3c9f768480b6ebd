/*
 * Event linking a threat id to the path it was quarantined at.
 */
namespace Calvelix.AntivirusService.Contracts.Events
{
    public class ThreatQuarantined
    {
        public int ThreatId { get; set; }
        public string QuarantinePath { get; set; }
    }
}
