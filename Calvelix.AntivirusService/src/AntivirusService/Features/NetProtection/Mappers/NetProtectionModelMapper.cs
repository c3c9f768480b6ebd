using System.ComponentModel;
using Calvelix.AntivirusService.Features.NetProtection.Reporting.Models;
using CoreModels = TelleRen.Core.Contracts.NetProtection.Models;
using ExternalModels = Calvelix.AntivirusService.Contracts.NetProtection.Models;
using PersistenceModels = TelleRen.Persistence.Contracts.NetProtection;

namespace Calvelix.AntivirusService.Features.NetProtection.Mappers;

/// <summary>
/// Converts between the scanner core, persistence and service contract net protection models by
/// matching member names. An unmapped member throws InvalidEnumArgumentException.
/// </summary>
public static class NetProtectionModelMapper
{
    /// <summary>
    /// Explicit arms, so a status added to either enum throws until it is mapped here.
    /// </summary>
    public static ExternalModels.NetProtectionStatus ToExternal(this CoreModels.NetProtectionStatus status) => status switch
    {
        CoreModels.NetProtectionStatus.Off => ExternalModels.NetProtectionStatus.Off,
        CoreModels.NetProtectionStatus.On => ExternalModels.NetProtectionStatus.On,
        CoreModels.NetProtectionStatus.Paused => ExternalModels.NetProtectionStatus.Paused,
        _ => throw new InvalidEnumArgumentException(nameof(status), (int)status, status.GetType())
    };

    public static ExternalModels.NetProtectionStatus ToExternal(this PersistenceModels.NetProtectionStatus status) => status switch
    {
        PersistenceModels.NetProtectionStatus.Off => ExternalModels.NetProtectionStatus.Off,
        PersistenceModels.NetProtectionStatus.On => ExternalModels.NetProtectionStatus.On,
        PersistenceModels.NetProtectionStatus.Paused => ExternalModels.NetProtectionStatus.Paused,
        _ => throw new InvalidEnumArgumentException(nameof(status), (int)status, status.GetType())
    };

    /// <summary>
    /// Core status goes to storage only through this method; stored status leaves only through
    /// ToExternal.
    /// </summary>
    public static PersistenceModels.NetProtectionStatus ToPersistence(this CoreModels.NetProtectionStatus status) => status switch
    {
        CoreModels.NetProtectionStatus.Off => PersistenceModels.NetProtectionStatus.Off,
        CoreModels.NetProtectionStatus.On => PersistenceModels.NetProtectionStatus.On,
        CoreModels.NetProtectionStatus.Paused => PersistenceModels.NetProtectionStatus.Paused,
        _ => throw new InvalidEnumArgumentException(nameof(status), (int)status, status.GetType())
    };

    /// <summary>
    /// Reasons map one to one, and a new core reason throws until it is added here.
    /// </summary>
    public static ExternalModels.NetProtectionStartFailureReason ToExternal(this CoreModels.NetProtectionStartFailureReason reason) => reason switch
    {
        CoreModels.NetProtectionStartFailureReason.EngineError => ExternalModels.NetProtectionStartFailureReason.EngineError,
        CoreModels.NetProtectionStartFailureReason.EngineConnection => ExternalModels.NetProtectionStartFailureReason.EngineConnection,
        CoreModels.NetProtectionStartFailureReason.ExpiredSubscription => ExternalModels.NetProtectionStartFailureReason.ExpiredSubscription,
        CoreModels.NetProtectionStartFailureReason.RootCertNotApproved => ExternalModels.NetProtectionStartFailureReason.RootCertNotApproved,
        CoreModels.NetProtectionStartFailureReason.FullLicenseRequired => ExternalModels.NetProtectionStartFailureReason.FullLicenseRequired,
        _ => throw new InvalidEnumArgumentException(nameof(reason), (int)reason, reason.GetType())
    };

    /// <summary>
    /// The three category enums share names and values, so a category is converted by name.
    /// </summary>
    public static ExternalModels.WebContentCategory ToExternal(this CoreModels.WebContentCategory category) =>
        ConvertByName<CoreModels.WebContentCategory, ExternalModels.WebContentCategory>(category);

    public static ExternalModels.WebContentCategory ToExternal(this PersistenceModels.WebContentCategory category) =>
        ConvertByName<PersistenceModels.WebContentCategory, ExternalModels.WebContentCategory>(category);

    public static PersistenceModels.WebContentCategory ToPersistence(this ExternalModels.WebContentCategory category) =>
        ConvertByName<ExternalModels.WebContentCategory, PersistenceModels.WebContentCategory>(category);

    /// <summary>
    /// Copies only the total and the report date.
    /// </summary>
    public static TelleRen.Persistence.Contracts.Reporting.NetProtectionStatisticsModel MapToPersistence(this NetProtectionStatisticsReport report) =>
        new()
        {
            TotalMaliciousWebsitesBlocked = report.TotalMaliciousWebsitesBlocked,
            ReportDate = report.ReportDate
        };

    /// <summary>
    /// Names must match exactly, including case, because the generic TryParse is called without
    /// ignoreCase.
    /// </summary>
    private static TTarget ConvertByName<TSource, TTarget>(TSource value)
        where TSource : struct, Enum
        where TTarget : struct, Enum
    {
        // IsDefined is needed because TryParse also accepts numeric strings: an undefined source
        // value such as 42 becomes "42" and would parse into an undefined target value.
        if (Enum.TryParse<TTarget>(value.ToString(), out var result) && Enum.IsDefined(result))
        {
            return result;
        }

        throw new InvalidEnumArgumentException(nameof(value), Convert.ToInt32(value), typeof(TSource));
    }
}
