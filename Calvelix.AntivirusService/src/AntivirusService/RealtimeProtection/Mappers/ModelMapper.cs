/*
 * Translates the core library's real-time protection status into the service's own status enum
 * through an extension method, mapping On, Off and Snoozed one to one.
 */
using System.ComponentModel;
using Calvelix.AntivirusService.Contracts.Models.RealtimeProtection;
using CoreRealtimeProtectionStatus = TelleRen.Core.Contracts.RealtimeProtection.Models.RealtimeProtectionStatus;

namespace Calvelix.AntivirusService.RealtimeProtection.Mappers;

public static class ModelMapper
{
    public static RealtimeProtectionStatus ToExternal(this CoreRealtimeProtectionStatus status)
    {
        return status switch
        {
            CoreRealtimeProtectionStatus.On => RealtimeProtectionStatus.On,
            CoreRealtimeProtectionStatus.Off => RealtimeProtectionStatus.Off,
            CoreRealtimeProtectionStatus.Snoozed => RealtimeProtectionStatus.Snoozed,
            _ => throw new InvalidEnumArgumentException(nameof(status), (int)status, status.GetType())
        };
    }
}
