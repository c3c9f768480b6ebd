/*
 * Converts a persistence-layer protection history record into the contract-side history item of
 * the matching kind. The public entry point casts the record to dynamic, so the runtime picks the
 * CreateInternal overload whose details type matches the record's actual generic type. When no
 * overload matches, it falls back to the non-generic overload. Each overload checks that the
 * record's Type agrees with its details, then copies Id, Time and the detail fields, converting
 * enum-like values through ToExternal mappers. A Type that the selected overload does not accept
 * ends in ArgumentOutOfRangeException.
 */
using Calvelix.AntivirusService.Contracts.ProtectionHistory.Models;
using Calvelix.AntivirusService.Features.NetProtection.Mappers;
using Calvelix.AntivirusService.Features.RealtimeProtection.Mappers;
using Calvelix.AntivirusService.Features.Scanning.Mappers;
using Calvelix.AntivirusService.Features.Update.Mappers;

namespace Calvelix.AntivirusService.Features.ProtectionHistory.Shared;

/// <summary>
/// Unqualified ProtectionHistoryItem in this class is the contract type brought in by the using
/// directives; the persistence type of the same name is written fully qualified wherever it
/// appears.
/// </summary>
public static class ProtectionHistoryItemFactory
{
    /// <summary>
    /// Returns whatever the overload chosen by runtime binding produces, so every mapping and every
    /// type check happens inside CreateInternal.
    /// </summary>
    public static ProtectionHistoryItem Create(TelleRen.Persistence.Contracts.ProtectionHistory.Models.ProtectionHistoryItem item)
    {
        // Null is rejected before dispatch, because overload selection on the dynamic value needs
        // a runtime type to go by.
        if (item == null)
        {
            throw new ArgumentNullException(nameof(item));
        }

        // Binding is done at runtime on the record's actual type. A
        // ProtectionHistoryItem<ThreatFoundProtectionHistoryDetails> reaches the ThreatFound
        // overload, while a record whose details type has no overload here binds to the
        // non-generic overload at the end. A new details type therefore needs its own
        // CreateInternal overload to be mapped.
        return CreateInternal((dynamic)item);
    }

    private static ProtectionHistoryItem CreateInternal(TelleRen.Persistence.Contracts.ProtectionHistory.Models.ProtectionHistoryItem<TelleRen.Persistence.Contracts.ProtectionHistory.Models.ScanCompletedProtectionHistoryDetails> item)
    {
        // The details type and the Type field are checked against each other. Scan-completed
        // details tagged with any other Type are rejected instead of being mapped.
        if (item.Type != TelleRen.Persistence.Contracts.ProtectionHistory.Models.ProtectionHistoryItemType.ScanCompleted)
        {
            throw new ArgumentOutOfRangeException(nameof(item), $"Unhandled type: {item.Type}");
        }

        // ScanType and ScanState are converted through ToExternal; the threat count, scan id and
        // paths are assigned as they come from the details.
        return new ScanCompletedHistoryItem
        {
            Id = item.Id,
            Time = item.Time,
            ScanType = item.Details.ScanType.ToExternal(),
            TotalThreatsFound = item.Details.TotalThreatsFound,
            ScanState = item.Details.ScanState.ToExternal(),
            ScanId = item.Details.ScanId,
            ScanPaths = item.Details.ScanPaths
        };
    }

    private static ProtectionHistoryItem CreateInternal(TelleRen.Persistence.Contracts.ProtectionHistory.Models.ProtectionHistoryItem<TelleRen.Persistence.Contracts.ProtectionHistory.Models.ScheduledScanStatusChangedProtectionHistoryDetails> item)
    {
        // The ScheduledScanStatusChanged kind is the one paired with scheduled-scan status details;
        // any other Type on these details is rejected.
        if (item.Type != TelleRen.Persistence.Contracts.ProtectionHistory.Models.ProtectionHistoryItemType.ScheduledScanStatusChanged)
        {
            throw new ArgumentOutOfRangeException(nameof(item), $"Unhandled type: {item.Type}");
        }

        return new ScheduledScanStatusChangedHistoryItem
        {
            Id = item.Id,
            Time = item.Time,
            ScheduledScanId = item.Details.ScheduledScanId,
            ScanType = item.Details.ScanType.ToExternal(),
            IsEnabled = item.Details.IsEnabled
        };
    }

    /// <summary>
    /// Realtime status records carry only a status, which is converted through ToExternal.
    /// </summary>
    private static ProtectionHistoryItem CreateInternal(TelleRen.Persistence.Contracts.ProtectionHistory.Models.ProtectionHistoryItem<TelleRen.Persistence.Contracts.ProtectionHistory.Models.RealtimeProtectionStatusChangedProtectionHistoryDetails> item)
    {
        if (item.Type != TelleRen.Persistence.Contracts.ProtectionHistory.Models.ProtectionHistoryItemType.RealtimeProtectionStatusChanged)
        {
            throw new ArgumentOutOfRangeException(nameof(item), $"Unhandled type: {item.Type}");
        }

        return new RealtimeProtectionStatusChangedHistoryItem
        {
            Id = item.Id,
            Time = item.Time,
            Status = item.Details.Status.ToExternal()
        };
    }

    /// <summary>
    /// ThreatType is assigned as it is, without a ToExternal conversion, unlike the enum-like
    /// fields of the other kinds.
    /// </summary>
    private static ProtectionHistoryItem CreateInternal(TelleRen.Persistence.Contracts.ProtectionHistory.Models.ProtectionHistoryItem<TelleRen.Persistence.Contracts.ProtectionHistory.Models.ThreatFoundProtectionHistoryDetails> item)
    {
        if (item.Type != TelleRen.Persistence.Contracts.ProtectionHistory.Models.ProtectionHistoryItemType.ThreatFound)
        {
            throw new ArgumentOutOfRangeException(nameof(item), $"Unhandled type: {item.Type}");
        }

        return new ThreatFoundHistoryItem
        {
            Id = item.Id,
            Time = item.Time,
            ThreatId = item.Details.ThreatId,
            FileName = item.Details.FileName,
            ThreatPath = item.Details.ThreatPath,
            ThreatType = item.Details.ThreatType
        };
    }

    private static ProtectionHistoryItem CreateInternal(TelleRen.Persistence.Contracts.ProtectionHistory.Models.ProtectionHistoryItem<TelleRen.Persistence.Contracts.ProtectionHistory.Models.MaliciousAddressBlockedProtectionHistoryDetails> item)
    {
        // Two Types share these details. Both MaliciousAddressBlocked and WebsiteBlocked records
        // become a MaliciousAddressBlockedHistoryItem filled from the same fields.
        if (item.Type != TelleRen.Persistence.Contracts.ProtectionHistory.Models.ProtectionHistoryItemType.MaliciousAddressBlocked &&
            item.Type != TelleRen.Persistence.Contracts.ProtectionHistory.Models.ProtectionHistoryItemType.WebsiteBlocked)
        {
            throw new ArgumentOutOfRangeException(nameof(item), $"Unhandled type: {item.Type}");
        }

        // Categories are converted one by one and collected into a new array in their original
        // order, so an empty category list yields an empty array.
        return new MaliciousAddressBlockedHistoryItem
        {
            Id = item.Id,
            Time = item.Time,
            Address = item.Details.Address,
            CategoryTypes = item.Details.CategoryTypes
                .Select(category => category.ToExternal())
                .ToArray()
        };
    }

    /// <summary>
    /// Only the address is carried over for blocked downloads.
    /// </summary>
    private static ProtectionHistoryItem CreateInternal(TelleRen.Persistence.Contracts.ProtectionHistory.Models.ProtectionHistoryItem<TelleRen.Persistence.Contracts.ProtectionHistory.Models.MaliciousDownloadBlockedProtectionHistoryDetails> item)
    {
        if (item.Type != TelleRen.Persistence.Contracts.ProtectionHistory.Models.ProtectionHistoryItemType.MaliciousDownloadBlocked)
        {
            throw new ArgumentOutOfRangeException(nameof(item), $"Unhandled type: {item.Type}");
        }

        return new MaliciousDownloadBlockedHistoryItem
        {
            Id = item.Id,
            Time = item.Time,
            Address = item.Details.Address
        };
    }

    /// <summary>
    /// Net protection status records carry only a status, which is converted through ToExternal.
    /// </summary>
    private static ProtectionHistoryItem CreateInternal(TelleRen.Persistence.Contracts.ProtectionHistory.Models.ProtectionHistoryItem<TelleRen.Persistence.Contracts.ProtectionHistory.Models.NetProtectionStatusChangedProtectionHistoryDetails> item)
    {
        if (item.Type != TelleRen.Persistence.Contracts.ProtectionHistory.Models.ProtectionHistoryItemType.NetProtectionStatusChanged)
        {
            throw new ArgumentOutOfRangeException(nameof(item), $"Unhandled type: {item.Type}");
        }

        return new NetProtectionStatusChangedHistoryItem
        {
            Id = item.Id,
            Time = item.Time,
            Status = item.Details.Status.ToExternal()
        };
    }

    /// <summary>
    /// Completed-update records carry only a failure reason, which is converted through ToExternal.
    /// </summary>
    private static ProtectionHistoryItem CreateInternal(TelleRen.Persistence.Contracts.ProtectionHistory.Models.ProtectionHistoryItem<TelleRen.Persistence.Contracts.ProtectionHistory.Models.UpdateCompletedProtectionHistoryDetails> item)
    {
        if (item.Type != TelleRen.Persistence.Contracts.ProtectionHistory.Models.ProtectionHistoryItemType.UpdateCompleted)
        {
            throw new ArgumentOutOfRangeException(nameof(item), $"Unhandled type: {item.Type}");
        }

        return new UpdateCompletedHistoryItem
        {
            Id = item.Id,
            Time = item.Time,
            FailureReason = item.Details.FailureReason.ToExternal()
        };
    }

    /// <summary>
    /// Webcam access records are copied field by field, with no conversion.
    /// </summary>
    private static ProtectionHistoryItem CreateInternal(TelleRen.Persistence.Contracts.ProtectionHistory.Models.ProtectionHistoryItem<TelleRen.Persistence.Contracts.ProtectionHistory.Models.WebcamAccessBlockedProtectionHistoryDetails> item)
    {
        if (item.Type != TelleRen.Persistence.Contracts.ProtectionHistory.Models.ProtectionHistoryItemType.WebcamAccessBlocked)
        {
            throw new ArgumentOutOfRangeException(nameof(item), $"Unhandled type: {item.Type}");
        }

        return new WebcamAccessBlockedHistoryItem
        {
            Id = item.Id,
            Time = item.Time,
            AppName = item.Details.AppName,
            AppPath = item.Details.AppPath,
            IsAppUnknown = item.Details.IsAppUnknown
        };
    }

    /// <summary>
    /// Only the on/off flag is carried over for webcam protection status changes.
    /// </summary>
    private static ProtectionHistoryItem CreateInternal(TelleRen.Persistence.Contracts.ProtectionHistory.Models.ProtectionHistoryItem<TelleRen.Persistence.Contracts.ProtectionHistory.Models.WebcamProtectionStatusChangedProtectionHistoryDetails> item)
    {
        if (item.Type != TelleRen.Persistence.Contracts.ProtectionHistory.Models.ProtectionHistoryItemType.WebcamProtectionStatusChanged)
        {
            throw new ArgumentOutOfRangeException(nameof(item), $"Unhandled type: {item.Type}");
        }

        return new WebcamProtectionStatusChangedHistoryItem
        {
            Id = item.Id,
            Time = item.Time,
            IsOn = item.Details.IsOn
        };
    }

    /// <summary>
    /// Catch-all overload for records that bind to nothing more specific. This covers plain
    /// non-generic records and generic records whose details type has no overload above.
    /// </summary>
    private static ProtectionHistoryItem CreateInternal(TelleRen.Persistence.Contracts.ProtectionHistory.Models.ProtectionHistoryItem item)
    {
        // Only AntivirusInstalled and AntivirusRepaired are mapped here, each to an item holding
        // just Id and Time. Any other Type throws, including a detailed kind that arrived without
        // matching details, such as a ThreatFound record in non-generic form.
        return item.Type switch
        {
            TelleRen.Persistence.Contracts.ProtectionHistory.Models.ProtectionHistoryItemType.AntivirusInstalled =>
                new AntivirusInstalledHistoryItem
                {
                    Id = item.Id,
                    Time = item.Time
                },
            TelleRen.Persistence.Contracts.ProtectionHistory.Models.ProtectionHistoryItemType.AntivirusRepaired =>
                new AntivirusRepairedHistoryItem
                {
                    Id = item.Id,
                    Time = item.Time
                },
            _ => throw new ArgumentOutOfRangeException(nameof(item), $"Unhandled type: {item.Type}")
        };
    }
}
