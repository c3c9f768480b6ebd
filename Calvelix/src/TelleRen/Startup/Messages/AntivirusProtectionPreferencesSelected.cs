/*
 * Record of three required flags, each set at creation, choosing which protection features start.
 */
namespace TelleRen.Startup.Messages;

public record AntivirusProtectionPreferencesSelected
{
    public required bool ShouldStartNetProtection { get; init; }
    
    public required bool ShouldStartRealtimeProtection { get; init; }
    
    public required bool ShouldStartScheduledScans { get; init; }
}
