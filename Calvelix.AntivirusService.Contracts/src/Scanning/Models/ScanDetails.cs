/*
 * Pairs a Scan with a threat flag; Scan stays null until set.
 */
namespace Calvelix.AntivirusService.Contracts.Scanning.Models;

public class ScanDetails
{
    public Scan Scan { get; set; } = null!;
    
    public bool RemainsUnresolvedThreats { get; set; }
}
