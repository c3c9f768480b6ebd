/*
 * Realtime protection status: Off by default, then On or Snoozed.
 */
namespace Calvelix.AntivirusService.Contracts.Models.RealtimeProtection
{
    public enum RealtimeProtectionStatus
    {
        Off = 0,
        On,
        Snoozed
    }
}
