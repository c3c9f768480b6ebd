/*
 * Translates realtime protection status between three enums: the core engine's, the persistence
 * layer's and the service's external contract. The core and external enums share the names On, Off
 * and Paused, while persistence calls the paused state Snoozed, so Paused maps to Snoozed and
 * back. Each switch throws InvalidEnumArgumentException for an unlisted value instead of returning
 * a default, and the exception reports the parameter name, the numeric value and the enum type.
 */
using System.ComponentModel;

namespace Calvelix.AntivirusService.Features.RealtimeProtection.Mappers;

public static class RealtimeProtectionModelMapper
{
    public static AntivirusService.Contracts.RealtimeProtection.Models.RealtimeProtectionStatus ToExternal(this TelleRen.Core.Contracts.RealtimeProtection.Models.RealtimeProtectionStatus status)
    {
        // This class only maps the core enum outward; it has no reverse mapping into the core
        // enum.
        return status switch
        {
            TelleRen.Core.Contracts.RealtimeProtection.Models.RealtimeProtectionStatus.On => AntivirusService.Contracts.RealtimeProtection.Models.RealtimeProtectionStatus.On,
            TelleRen.Core.Contracts.RealtimeProtection.Models.RealtimeProtectionStatus.Off => AntivirusService.Contracts.RealtimeProtection.Models.RealtimeProtectionStatus.Off,
            TelleRen.Core.Contracts.RealtimeProtection.Models.RealtimeProtectionStatus.Paused => AntivirusService.Contracts.RealtimeProtection.Models.RealtimeProtectionStatus.Paused,
            _ => throw new InvalidEnumArgumentException(nameof(status), (int)status, status.GetType())
        };
    }

    /// <summary>
    /// Maps a stored status to the external enum. Snoozed becomes Paused, so a round trip through
    /// ToPersistence and this method turns Paused into Snoozed and back into Paused.
    /// </summary>
    public static AntivirusService.Contracts.RealtimeProtection.Models.RealtimeProtectionStatus ToExternal(this TelleRen.Persistence.Contracts.RealtimeProtection.RealtimeProtectionStatus status)
    {
        return status switch
        {
            TelleRen.Persistence.Contracts.RealtimeProtection.RealtimeProtectionStatus.On => AntivirusService.Contracts.RealtimeProtection.Models.RealtimeProtectionStatus.On,
            TelleRen.Persistence.Contracts.RealtimeProtection.RealtimeProtectionStatus.Off => AntivirusService.Contracts.RealtimeProtection.Models.RealtimeProtectionStatus.Off,
            TelleRen.Persistence.Contracts.RealtimeProtection.RealtimeProtectionStatus.Snoozed => AntivirusService.Contracts.RealtimeProtection.Models.RealtimeProtectionStatus.Paused,
            _ => throw new InvalidEnumArgumentException(nameof(status), (int)status, status.GetType())
        };
    }

    public static TelleRen.Persistence.Contracts.RealtimeProtection.RealtimeProtectionStatus ToPersistence(this AntivirusService.Contracts.RealtimeProtection.Models.RealtimeProtectionStatus status)
    {
        // The arms are listed in a different order here, but each value has its own arm, so the
        // order has no effect on the result.
        return status switch
        {
            AntivirusService.Contracts.RealtimeProtection.Models.RealtimeProtectionStatus.Off => TelleRen.Persistence.Contracts.RealtimeProtection.RealtimeProtectionStatus.Off,
            AntivirusService.Contracts.RealtimeProtection.Models.RealtimeProtectionStatus.On => TelleRen.Persistence.Contracts.RealtimeProtection.RealtimeProtectionStatus.On,
            AntivirusService.Contracts.RealtimeProtection.Models.RealtimeProtectionStatus.Paused => TelleRen.Persistence.Contracts.RealtimeProtection.RealtimeProtectionStatus.Snoozed,
            _ => throw new InvalidEnumArgumentException(nameof(status), (int)status, status.GetType())
        };
    }
}
