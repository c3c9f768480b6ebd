/*
 * Converts scan types between the service contract enum and the domain enum in both directions, as
 * extension methods. Each switch maps six members by name: None, Quick, Full, SelectedFiles,
 * ExternalDevice and RealtimeProtection. Any other value throws InvalidEnumArgumentException. A
 * member added to either enum must be added to both switches, or converting it fails at runtime.
 */
using System.ComponentModel;
using CalvelixContracts = Calvelix.AntivirusService.Contracts;

namespace Calvelix.Infrastructure.Antivirus;

public static class DomainContractMapper
{
    /// <summary>
    /// A value outside the six, such as (ScanType)42, throws with the parameter name, the number 42
    /// and the enum type.
    /// </summary>
    public static Domain.Antivirus.ScanType ToDomain(this CalvelixContracts.Scanning.Models.ScanType scanType)
    {
        return scanType switch
        {
            CalvelixContracts.Scanning.Models.ScanType.None => Domain.Antivirus.ScanType.None,
            CalvelixContracts.Scanning.Models.ScanType.Quick => Domain.Antivirus.ScanType.Quick,
            CalvelixContracts.Scanning.Models.ScanType.Full => Domain.Antivirus.ScanType.Full,
            CalvelixContracts.Scanning.Models.ScanType.SelectedFiles => Domain.Antivirus.ScanType.SelectedFiles,
            CalvelixContracts.Scanning.Models.ScanType.ExternalDevice => Domain.Antivirus.ScanType.ExternalDevice,
            CalvelixContracts.Scanning.Models.ScanType.RealtimeProtection => Domain.Antivirus.ScanType.RealtimeProtection,
            _ => throw new InvalidEnumArgumentException(nameof(scanType), (int) scanType, scanType.GetType())
        };
    }
    
    public static CalvelixContracts.Scanning.Models.ScanType ToContract(this Domain.Antivirus.ScanType scanType)
    {
        return scanType switch
        {
            Domain.Antivirus.ScanType.None => CalvelixContracts.Scanning.Models.ScanType.None,
            Domain.Antivirus.ScanType.Quick => CalvelixContracts.Scanning.Models.ScanType.Quick,
            Domain.Antivirus.ScanType.Full => CalvelixContracts.Scanning.Models.ScanType.Full,
            Domain.Antivirus.ScanType.SelectedFiles => CalvelixContracts.Scanning.Models.ScanType.SelectedFiles,
            Domain.Antivirus.ScanType.ExternalDevice => CalvelixContracts.Scanning.Models.ScanType.ExternalDevice,
            Domain.Antivirus.ScanType.RealtimeProtection => CalvelixContracts.Scanning.Models.ScanType.RealtimeProtection,
            _ => throw new InvalidEnumArgumentException(nameof(scanType), (int) scanType, scanType.GetType())
        };
    }
}
