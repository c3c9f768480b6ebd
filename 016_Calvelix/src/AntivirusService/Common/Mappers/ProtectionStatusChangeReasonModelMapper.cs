using Calvelix.AntivirusService.Contracts.Common.Models;
using Calvelix.Utilities;

namespace Calvelix.AntivirusService.Common.Mappers;

public static class ProtectionStatusChangeReasonModelMapper
{
    /// <summary>
    /// Maps the core reason to the contract enum by name. A value with no case here throws, so a
    /// new core member needs a line of its own.
    /// </summary>
    public static ProtectionStatusChangeReason ToExternal(
        this TelleRen.Core.Contracts.Common.Models.ProtectionStatusChangeReason reason)
    {
        return reason switch
        {
            TelleRen.Core.Contracts.Common.Models.ProtectionStatusChangeReason.RealtimeProtection => ProtectionStatusChangeReason.RealtimeProtection,
            TelleRen.Core.Contracts.Common.Models.ProtectionStatusChangeReason.Scanning => ProtectionStatusChangeReason.Scanning,
            TelleRen.Core.Contracts.Common.Models.ProtectionStatusChangeReason.Update => ProtectionStatusChangeReason.Update,
            TelleRen.Core.Contracts.Common.Models.ProtectionStatusChangeReason.Operation => ProtectionStatusChangeReason.Operation,
            _ => throw reason.InvalidEnumException(),
        };
    }
}
