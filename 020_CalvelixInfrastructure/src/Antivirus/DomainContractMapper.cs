using System.ComponentModel;
using CalvelixContracts = Calvelix.AntivirusService.Contracts;

namespace Calvelix.Infrastructure.Antivirus;

/// <summary>
/// Maps scan kinds one to one between the service contract enum and the domain enum by member name,
/// not by numeric value.
/// </summary>
public static class DomainContractMapper
{
    public static Domain.Antivirus.ScanType ToDomain(this CalvelixContracts.Scanning.Models.ScanType scanType)
    {
        // Any value without an arm throws InvalidEnumArgumentException carrying the raw integer.
        // This includes an undefined cast number or a member added to the contract enum but not
        // mapped here.
        return scanType switch
        {
            CalvelixContracts.Scanning.Models.ScanType.QuickScan => Domain.Antivirus.ScanType.QuickScan,
            CalvelixContracts.Scanning.Models.ScanType.FullScan => Domain.Antivirus.ScanType.FullScan,
            CalvelixContracts.Scanning.Models.ScanType.AdditionalScan => Domain.Antivirus.ScanType.AdditionalScan,
            CalvelixContracts.Scanning.Models.ScanType.ScheduledScan => Domain.Antivirus.ScanType.ScheduledScan,
            CalvelixContracts.Scanning.Models.ScanType.ExternalDevicesScan => Domain.Antivirus.ScanType.ExternalDevicesScan,
            CalvelixContracts.Scanning.Models.ScanType.MobileSecurityScan => Domain.Antivirus.ScanType.MobileSecurityScan,
            _ => throw new InvalidEnumArgumentException(nameof(scanType), (int) scanType, scanType.GetType())
        };
    }
    
    public static CalvelixContracts.Scanning.Models.ScanType ToContract(this Domain.Antivirus.ScanType scanType)
    {
        return scanType switch
        {
            Domain.Antivirus.ScanType.QuickScan => CalvelixContracts.Scanning.Models.ScanType.QuickScan,
            Domain.Antivirus.ScanType.FullScan => CalvelixContracts.Scanning.Models.ScanType.FullScan,
            Domain.Antivirus.ScanType.AdditionalScan => CalvelixContracts.Scanning.Models.ScanType.AdditionalScan,
            Domain.Antivirus.ScanType.ScheduledScan => CalvelixContracts.Scanning.Models.ScanType.ScheduledScan,
            Domain.Antivirus.ScanType.ExternalDevicesScan => CalvelixContracts.Scanning.Models.ScanType.ExternalDevicesScan,
            Domain.Antivirus.ScanType.MobileSecurityScan => CalvelixContracts.Scanning.Models.ScanType.MobileSecurityScan,
            _ => throw new InvalidEnumArgumentException(nameof(scanType), (int) scanType, scanType.GetType())
        };
    }
}
