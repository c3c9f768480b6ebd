/*
 * Converts the engine's protection status change reason into the service's own contract enum of
 * the same name, as an extension method on the engine value.
 */
using Calvelix.AntivirusService.Contracts.Common.Models;
using Calvelix.Utilities;

namespace Calvelix.AntivirusService.Common.Mappers;

public static class ProtectionStatusChangeReasonModelMapper
{
    public static ProtectionStatusChangeReason ToExternal(
        this TelleRen.Core.Contracts.Common.Models.ProtectionStatusChangeReason reason)
    {
        // Each of the four named members maps to its same-named counterpart. Any other value, such
        // as an integer cast to the enum, throws the exception that InvalidEnumException returns.
        return reason switch
        {
            TelleRen.Core.Contracts.Common.Models.ProtectionStatusChangeReason.StatusChanged => ProtectionStatusChangeReason.StatusChanged,
            TelleRen.Core.Contracts.Common.Models.ProtectionStatusChangeReason.Synchronization => ProtectionStatusChangeReason.Synchronization,
            TelleRen.Core.Contracts.Common.Models.ProtectionStatusChangeReason.UserIntent => ProtectionStatusChangeReason.UserIntent,
            TelleRen.Core.Contracts.Common.Models.ProtectionStatusChangeReason.Subscription => ProtectionStatusChangeReason.Subscription,
            _ => throw reason.InvalidEnumException(),
        };
    }
}
