/*
 * Pairs a stored Scan with whether unresolved threats remain after it.
 */
using Calvelix.AntivirusService.Contracts.Models.Persistence;

namespace Calvelix.AntivirusService.Contracts.Models.FileScanner
{
    public class ScanDetails
    {
        public Scan Scan { get; set; }
        public bool RemainsUnresolvedThreats { get; set; }
    }
}
