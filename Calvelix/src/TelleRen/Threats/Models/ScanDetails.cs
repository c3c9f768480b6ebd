/*
 * Immutable pair of a scan's type and whether that scan was scheduled, recording which kind of
 * scan found a threat.
 */
using AntivirusServiceContracts = Calvelix.AntivirusService.Contracts;

namespace TelleRen.Threats.Models
{
    public class ScanDetails
    {
        public ScanDetails(AntivirusServiceContracts.Scanning.Models.ScanType type, bool isScheduled)
        {
            Type = type;
            IsScheduled = isScheduled;
        }

        public AntivirusServiceContracts.Scanning.Models.ScanType Type { get; }
        public bool IsScheduled { get; }
    }
}
