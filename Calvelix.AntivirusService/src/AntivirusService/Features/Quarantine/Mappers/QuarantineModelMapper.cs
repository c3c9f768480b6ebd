/*
 * Converts quarantine threat records between the persistence contract types and the service's
 * external contract models, using extension methods. The whole-threat mappings copy each scalar
 * field directly and hand the two enum fields to the switch-based converters below. Because of
 * that, an unrecognised enum value in a record makes the whole conversion throw. The details
 * mapping only goes one way, from persistence to external, and takes its ScanType conversion from
 * the scanning mappers. Enum values are matched by name, not by number, so the mapping holds even
 * if the two enum types use different underlying numbers.
 */
using Calvelix.AntivirusService.Contracts.Quarantine.Models;
using Calvelix.AntivirusService.Features.Scanning.Mappers;
using Calvelix.Utilities;
using PersistenceModels = TelleRen.Persistence.Contracts.Quarantine;

namespace Calvelix.AntivirusService.Features.Quarantine.Mappers;

public static class QuarantineModelMapper
{
    /// <summary>
    /// Copies the record field by field. Status and ResolveAction go through the enum converters,
    /// which throw for anything outside their three named cases rather than passing the value
    /// through.
    /// </summary>
    public static Threat ToExternal(this PersistenceModels.Threat threat)
    {
        return new Threat
        {
            Id = threat.Id,
            Status = threat.Status.ToExternal(),
            FoundDate = threat.FoundDate,
            IsMarkedForDeletion = threat.IsMarkedForDeletion,
            Name = threat.Name,
            Path = threat.Path,
            QuarantineItemId = threat.QuarantineItemId,
            QuarantinePath = threat.QuarantinePath,
            ScanId = threat.ScanId,
            Sha256 = threat.Sha256,
            SizeInBytes = threat.SizeInBytes,
            Type = threat.Type,
            WasReviewed = threat.WasReviewed,
            ResolveAction = threat.ResolveAction.ToExternal()
        };
    }
    
    /// <summary>
    /// Mirror of the persistence-to-external mapping. A field added to either Threat type has to be
    /// added to both methods, or it is lost on a round trip.
    /// </summary>
    public static PersistenceModels.Threat ToPersistence(this Threat threat)
    {
        return new PersistenceModels.Threat
        {
            Id = threat.Id,
            Status = threat.Status.ToPersistence(),
            FoundDate = threat.FoundDate,
            IsMarkedForDeletion = threat.IsMarkedForDeletion,
            Name = threat.Name,
            Path = threat.Path,
            QuarantineItemId = threat.QuarantineItemId,
            QuarantinePath = threat.QuarantinePath,
            ScanId = threat.ScanId,
            Sha256 = threat.Sha256,
            SizeInBytes = threat.SizeInBytes,
            Type = threat.Type,
            WasReviewed = threat.WasReviewed,
            ResolveAction = threat.ResolveAction.ToPersistence()
        };
    }

    /// <summary>
    /// Produces the flatter query model. The persistence ThreatId goes into ThreatId, while Status,
    /// ScanId and ResolveAction are not carried over. IsScanScheduled and ScanType are copied from
    /// the details record.
    /// </summary>
    public static ThreatQueryModel ToExternal(this PersistenceModels.ThreatDetailsModel threat)
    {
        return new ThreatQueryModel
        {
            ThreatId = threat.ThreatId,
            FoundDate = threat.FoundDate,
            IsMarkedForDeletion = threat.IsMarkedForDeletion,
            Name = threat.Name,
            Path = threat.Path,
            QuarantineItemId = threat.QuarantineItemId,
            QuarantinePath = threat.QuarantinePath,
            Sha256 = threat.Sha256,
            SizeInBytes = threat.SizeInBytes,
            Type = threat.Type,
            WasReviewed = threat.WasReviewed,
            IsScanScheduled = threat.IsScanScheduled,
            ScanType = threat.ScanType.ToExternal()
        };
    }

    public static ThreatStatus ToExternal(this PersistenceModels.ThreatStatus status)
    {
        switch (status)
        {
            case PersistenceModels.ThreatStatus.New:
                return ThreatStatus.New;
            case PersistenceModels.ThreatStatus.Resolved:
                return ThreatStatus.Resolved;
            case PersistenceModels.ThreatStatus.Ignored:
                return ThreatStatus.Ignored;
            // Each named case maps to the counterpart with the same name. Any other value, such as
            // an integer cast to the enum, falls to this branch and throws the exception built by
            // EnumExtensions.
            default:
                throw EnumExtensions.InvalidEnumException(status);
        }
    }
    
    public static PersistenceModels.ThreatStatus ToPersistence(this ThreatStatus status)
    {
        switch (status)
        {
            case ThreatStatus.New:
                return PersistenceModels.ThreatStatus.New;
            case ThreatStatus.Resolved:
                return PersistenceModels.ThreatStatus.Resolved;
            case ThreatStatus.Ignored:
                return PersistenceModels.ThreatStatus.Ignored;
            default:
                throw EnumExtensions.InvalidEnumException(status);
        }
    }
    
    public static ThreatResolveAction ToExternal(this PersistenceModels.ThreatResolveAction action)
    {
        switch (action)
        {
            case PersistenceModels.ThreatResolveAction.Restore:
                return ThreatResolveAction.Restore;
            case PersistenceModels.ThreatResolveAction.None:
                return ThreatResolveAction.None;
            case PersistenceModels.ThreatResolveAction.Delete:
                return ThreatResolveAction.Delete;
            // Unlike the ResolveType mapping, which turns unknown values into Delete, these
            // resolve-action converters reject any value they do not name.
            default:
                throw EnumExtensions.InvalidEnumException(action);
        }
    }
    
    public static PersistenceModels.ThreatResolveAction ToPersistence(this ThreatResolveAction action)
    {
        switch (action)
        {
            case ThreatResolveAction.Restore:
                return PersistenceModels.ThreatResolveAction.Restore;
            case ThreatResolveAction.None:
                return PersistenceModels.ThreatResolveAction.None;
            case ThreatResolveAction.Delete:
                return PersistenceModels.ThreatResolveAction.Delete;
            default:
                throw EnumExtensions.InvalidEnumException(action);
        }
    }
}
