using System.ComponentModel;

namespace Calvelix.AntivirusService.Features.Scanning.Mappers;

public static class ScanModelMapper
{
    /// <summary>
    /// Core has no EmptyScan member, so this switch lists five cases; any other value, including a
    /// cast integer, throws InvalidEnumArgumentException.
    /// </summary>
    public static Contracts.Scanning.Models.ScanType ToExternal(this TelleRen.Core.Contracts.Scanning.Models.ScanType scanType)
    {
        return scanType switch
        {
            TelleRen.Core.Contracts.Scanning.Models.ScanType.QuickScan => Contracts.Scanning.Models.ScanType.QuickScan,
            TelleRen.Core.Contracts.Scanning.Models.ScanType.FullScan => Contracts.Scanning.Models.ScanType.FullScan,
            TelleRen.Core.Contracts.Scanning.Models.ScanType.CustomScan => Contracts.Scanning.Models.ScanType.CustomScan,
            TelleRen.Core.Contracts.Scanning.Models.ScanType.ScheduledScan => Contracts.Scanning.Models.ScanType.ScheduledScan,
            TelleRen.Core.Contracts.Scanning.Models.ScanType.ExternalDeviceScan => Contracts.Scanning.Models.ScanType
                .ExternalDeviceScan,
            _ => throw new InvalidEnumArgumentException(nameof(scanType), (int)scanType, scanType.GetType())
        };
    }
    
    /// <summary>
    /// Persistence kinds map one to one onto client kinds, including EmptyScan, which the core
    /// mapping does not cover.
    /// </summary>
    public static Contracts.Scanning.Models.ScanType ToExternal(this TelleRen.Persistence.Contracts.Scanning.ScanType scanType)
    {
        return scanType switch
        {
            TelleRen.Persistence.Contracts.Scanning.ScanType.QuickScan => Contracts.Scanning.Models.ScanType.QuickScan,
            TelleRen.Persistence.Contracts.Scanning.ScanType.FullScan => Contracts.Scanning.Models.ScanType.FullScan,
            TelleRen.Persistence.Contracts.Scanning.ScanType.CustomScan => Contracts.Scanning.Models.ScanType.CustomScan,
            TelleRen.Persistence.Contracts.Scanning.ScanType.ScheduledScan => Contracts.Scanning.Models.ScanType.ScheduledScan,
            TelleRen.Persistence.Contracts.Scanning.ScanType.ExternalDeviceScan => Contracts.Scanning.Models.ScanType
                .ExternalDeviceScan,
            TelleRen.Persistence.Contracts.Scanning.ScanType.EmptyScan => Contracts.Scanning.Models.ScanType
                .EmptyScan,
            _ => throw new InvalidEnumArgumentException(nameof(scanType), (int)scanType, scanType.GetType())
        };
    }

    /// <summary>
    /// A client EmptyScan has no core equivalent and falls to the default arm, so it throws instead
    /// of mapping; the hub sends empty scans through AddEmptyScanCommand, not as a scan type.
    /// </summary>
    public static TelleRen.Core.Contracts.Scanning.Models.ScanType ToCore(this Contracts.Scanning.Models.ScanType scanType)
    {
        return scanType switch
        {
            Contracts.Scanning.Models.ScanType.QuickScan => TelleRen.Core.Contracts.Scanning.Models.ScanType.QuickScan,
            Contracts.Scanning.Models.ScanType.FullScan => TelleRen.Core.Contracts.Scanning.Models.ScanType.FullScan,
            Contracts.Scanning.Models.ScanType.CustomScan => TelleRen.Core.Contracts.Scanning.Models.ScanType.CustomScan,
            Contracts.Scanning.Models.ScanType.ScheduledScan => TelleRen.Core.Contracts.Scanning.Models.ScanType.ScheduledScan,
            Contracts.Scanning.Models.ScanType.ExternalDeviceScan => TelleRen.Core.Contracts.Scanning.Models.ScanType
                .ExternalDeviceScan,
            _ => throw new InvalidEnumArgumentException(nameof(scanType), (int)scanType, scanType.GetType())
        };
    }
    
    /// <summary>
    /// Covers all six client kinds, EmptyScan included, so every client kind can be stored even
    /// though only five can be run.
    /// </summary>
    public static TelleRen.Persistence.Contracts.Scanning.ScanType ToPersistence(this Contracts.Scanning.Models.ScanType scanType)
    {
        return scanType switch
        {
            Contracts.Scanning.Models.ScanType.QuickScan => TelleRen.Persistence.Contracts.Scanning.ScanType.QuickScan,
            Contracts.Scanning.Models.ScanType.FullScan => TelleRen.Persistence.Contracts.Scanning.ScanType.FullScan,
            Contracts.Scanning.Models.ScanType.CustomScan => TelleRen.Persistence.Contracts.Scanning.ScanType.CustomScan,
            Contracts.Scanning.Models.ScanType.ScheduledScan => TelleRen.Persistence.Contracts.Scanning.ScanType.ScheduledScan,
            Contracts.Scanning.Models.ScanType.ExternalDeviceScan => TelleRen.Persistence.Contracts.Scanning.ScanType
                .ExternalDeviceScan,
            Contracts.Scanning.Models.ScanType.EmptyScan => TelleRen.Persistence.Contracts.Scanning.ScanType
                .EmptyScan,
            _ => throw new InvalidEnumArgumentException(nameof(scanType), (int)scanType, scanType.GetType())
        };
    }
    
    /// <summary>
    /// Copies fields as they are, so null schedule or end values stay null; only Type is
    /// translated, and a stored type outside the known set throws here.
    /// </summary>
    public static Contracts.Scanning.Models.Scan ToExternal(this TelleRen.Persistence.Contracts.Scanning.Scan scan)
    {
        return new Contracts.Scanning.Models.Scan
        {
            Id = scan.Id,
            FailedToStart = scan.FailedToStart,
            FilesScanned = scan.FilesScanned,
            ScheduleId = scan.ScheduleId,
            StartDate = scan.StartDate,
            EndDate = scan.EndDate,
            Type = scan.Type.ToExternal(),
            WasAborted = scan.WasAborted,
        };
    }
}
