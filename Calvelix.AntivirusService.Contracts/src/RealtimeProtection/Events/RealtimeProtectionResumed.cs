/*
 * Event record with no data; only its type signals that realtime protection resumed.
 */
namespace Calvelix.AntivirusService.Contracts.RealtimeProtection.Events;

public record RealtimeProtectionResumed
{
    public RealtimeProtectionResumed()
    {
    }

    protected RealtimeProtectionResumed(RealtimeProtectionResumed original)
    {
    }
}
