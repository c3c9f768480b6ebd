/*
 * Extension methods that translate scan kinds between three enum families (client contracts, the
 * core scanning library and persistence), plus a converter from a stored scan record to the client
 * Scan model. Each conversion is a switch expression that matches members by name, so the numeric
 * values of the enums never need to agree. Any value without an arm throws
 * InvalidEnumArgumentException carrying the raw integer and the enum type. The overloads sharing
 * the name ToExternal are told apart by the source enum's type. A member added to any of these
 * enums needs an arm in every switch that can receive it, or that value throws at runtime.
 */
using System.ComponentModel;

namespace Calvelix.AntivirusService.Features.Scanning.Mappers;

public static class ScanModelMapper
{
    /// <summary>
    /// Core has no None member; any other value, including a cast integer, throws
    /// InvalidEnumArgumentException.
    /// </summary>
    public static Contracts.Scanning.Models.ScanType ToExternal(this TelleRen.Core.Contracts.Scanning.Models.ScanType scanType)
    {
        // Example: core Full maps to client Full, while a core value cast from an undefined
        // integer reaches the last arm and the exception reports that integer.
        return scanType switch
        {
            TelleRen.Core.Contracts.Scanning.Models.ScanType.Quick => Contracts.Scanning.Models.ScanType.Quick,
            TelleRen.Core.Contracts.Scanning.Models.ScanType.Full => Contracts.Scanning.Models.ScanType.Full,
            TelleRen.Core.Contracts.Scanning.Models.ScanType.SelectedFiles => Contracts.Scanning.Models.ScanType.SelectedFiles,
            TelleRen.Core.Contracts.Scanning.Models.ScanType.ExternalDevice => Contracts.Scanning.Models.ScanType.ExternalDevice,
            TelleRen.Core.Contracts.Scanning.Models.ScanType.RealtimeProtection => Contracts.Scanning.Models.ScanType.RealtimeProtection,
            _ => throw new InvalidEnumArgumentException(nameof(scanType), (int)scanType, scanType.GetType())
        };
    }
    
    /// <summary>
    /// Persistence kinds map one to one onto client kinds, including None, which the core
    /// mapping does not cover.
    /// </summary>
    public static Contracts.Scanning.Models.ScanType ToExternal(this TelleRen.Persistence.Contracts.Scanning.ScanType scanType)
    {
        // Persistence None becomes client None, so a stored empty scan can be converted through
        // the Scan overload below without throwing.
        return scanType switch
        {
            TelleRen.Persistence.Contracts.Scanning.ScanType.None => Contracts.Scanning.Models.ScanType.None,
            TelleRen.Persistence.Contracts.Scanning.ScanType.Quick => Contracts.Scanning.Models.ScanType.Quick,
            TelleRen.Persistence.Contracts.Scanning.ScanType.Full => Contracts.Scanning.Models.ScanType.Full,
            TelleRen.Persistence.Contracts.Scanning.ScanType.SelectedFiles => Contracts.Scanning.Models.ScanType.SelectedFiles,
            TelleRen.Persistence.Contracts.Scanning.ScanType.ExternalDevice => Contracts.Scanning.Models.ScanType.ExternalDevice,
            TelleRen.Persistence.Contracts.Scanning.ScanType.RealtimeProtection => Contracts.Scanning.Models.ScanType.RealtimeProtection,
            _ => throw new InvalidEnumArgumentException(nameof(scanType), (int)scanType, scanType.GetType())
        };
    }

    /// <summary>
    /// A client None has no core equivalent and falls to the default arm, so it throws instead
    /// of mapping; the hub sends empty scans through AddEmptyScanCommand, not as a scan type.
    /// </summary>
    public static TelleRen.Core.Contracts.Scanning.Models.ScanType ToCore(this Contracts.Scanning.Models.ScanType scanType)
    {
        // Only the five runnable kinds have arms. Example: client Quick maps to core Quick, and
        // anything else, None included, raises the exception before any core value is produced.
        return scanType switch
        {
            Contracts.Scanning.Models.ScanType.Quick => TelleRen.Core.Contracts.Scanning.Models.ScanType.Quick,
            Contracts.Scanning.Models.ScanType.Full => TelleRen.Core.Contracts.Scanning.Models.ScanType.Full,
            Contracts.Scanning.Models.ScanType.SelectedFiles => TelleRen.Core.Contracts.Scanning.Models.ScanType.SelectedFiles,
            Contracts.Scanning.Models.ScanType.ExternalDevice => TelleRen.Core.Contracts.Scanning.Models.ScanType.ExternalDevice,
            Contracts.Scanning.Models.ScanType.RealtimeProtection => TelleRen.Core.Contracts.Scanning.Models.ScanType.RealtimeProtection,
            _ => throw new InvalidEnumArgumentException(nameof(scanType), (int)scanType, scanType.GetType())
        };
    }
    
    /// <summary>
    /// Covers all client kinds, None included, so every client kind can be stored even
    /// though None cannot be run.
    /// </summary>
    public static TelleRen.Persistence.Contracts.Scanning.ScanType ToPersistence(this Contracts.Scanning.Models.ScanType scanType)
    {
        // Unlike ToCore, this switch has no gap, so a client value rejected for running can still
        // be recorded.
        return scanType switch
        {
            Contracts.Scanning.Models.ScanType.None => TelleRen.Persistence.Contracts.Scanning.ScanType.None,
            Contracts.Scanning.Models.ScanType.Quick => TelleRen.Persistence.Contracts.Scanning.ScanType.Quick,
            Contracts.Scanning.Models.ScanType.Full => TelleRen.Persistence.Contracts.Scanning.ScanType.Full,
            Contracts.Scanning.Models.ScanType.SelectedFiles => TelleRen.Persistence.Contracts.Scanning.ScanType.SelectedFiles,
            Contracts.Scanning.Models.ScanType.ExternalDevice => TelleRen.Persistence.Contracts.Scanning.ScanType.ExternalDevice,
            Contracts.Scanning.Models.ScanType.RealtimeProtection => TelleRen.Persistence.Contracts.Scanning.ScanType.RealtimeProtection,
            _ => throw new InvalidEnumArgumentException(nameof(scanType), (int)scanType, scanType.GetType())
        };
    }
    
    /// <summary>
    /// Copies the stored record field by field into a new client Scan and converts only Type,
    /// through the persistence overload above. A stored None therefore survives, but an undefined
    /// stored type makes the whole conversion throw. The scan must be non-null, since its members
    /// are read directly.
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
