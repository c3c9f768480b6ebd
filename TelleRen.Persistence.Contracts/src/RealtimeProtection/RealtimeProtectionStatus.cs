/*
 * Realtime protection states, implicitly numbered Off=0, On=1, Snoozed=2.
 */
namespace TelleRen.Persistence.Contracts.RealtimeProtection
{
    public enum RealtimeProtectionStatus
    {
        Off,
        On,
        Snoozed
    }
}
