/*
 * Settings for realtime protection, with the resume reminder interval left at zero when not set.
 */
namespace Calvelix.AntivirusService.Features.RealtimeProtection.Options;

public record RealtimeProtectionOptions
{
    public const string ConfigurationSection = "RealtimeProtection";

    public TimeSpan ResumeReminderInterval { get; init; }
}
