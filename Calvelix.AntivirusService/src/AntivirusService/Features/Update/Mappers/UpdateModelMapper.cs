using System.ComponentModel;
using CoreModels = TelleRen.Core.Contracts.Update.Models;
using ExternalModels = Calvelix.AntivirusService.Contracts.Update.Models;
using PersistenceModels = TelleRen.Persistence.Contracts.Update;

namespace Calvelix.AntivirusService.Features.Update.Mappers;

/// <summary>
/// Converts update failure reasons between the core, persistence and contract enums by member name;
/// an unmapped member throws InvalidEnumArgumentException.
/// </summary>
public static class UpdateModelMapper
{
    public static PersistenceModels.UpdateFailureReason ToPersistence(this CoreModels.UpdateFailureReason reason) =>
        ConvertByName<CoreModels.UpdateFailureReason, PersistenceModels.UpdateFailureReason>(reason);

    /// <summary>
    /// There is no direct core-to-external conversion; a core value has to pass through the
    /// persistence enum first.
    /// </summary>
    public static ExternalModels.UpdateFailureReason ToExternal(this PersistenceModels.UpdateFailureReason reason) =>
        ConvertByName<PersistenceModels.UpdateFailureReason, ExternalModels.UpdateFailureReason>(reason);

    private static TTarget ConvertByName<TSource, TTarget>(TSource value)
        where TSource : struct, Enum
        where TTarget : struct, Enum
    {
        // Matching is by member name, so renaming a member in one enum breaks the conversion even
        // if the numbers agree. An unnamed value 7 gives "7", which TryParse accepts, so IsDefined
        // is what rejects it.
        if (Enum.TryParse<TTarget>(value.ToString(), out var result) && Enum.IsDefined(result))
        {
            return result;
        }

        throw new InvalidEnumArgumentException(nameof(value), Convert.ToInt32(value), typeof(TSource));
    }
}
