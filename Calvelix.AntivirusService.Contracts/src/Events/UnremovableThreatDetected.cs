/*
 * Event carrying only the name of a threat that could not be removed.
 */
namespace Calvelix.AntivirusService.Contracts.Events
{
    public class UnremovableThreatDetected
    {
        public string Name { get; set; }
    }
}
