/*
 * Record holding three required flags that choose which antivirus protections start, with helpers
 * that test whether none or all of them are on.
 */
namespace Calvelix.Domain.Features.DynamicOnboarding.Antivirus
{
    public record AntivirusProtectionStartupPreferences
    {
        public required bool ShouldStartNetProtection { get; init; }

        public required bool ShouldStartRealtimeProtection { get; init; }

        public required bool ShouldStartScheduledScans { get; init; }

        public bool AreAllProtectionsDisabled()
        {
            return !ShouldStartNetProtection && !ShouldStartRealtimeProtection && !ShouldStartScheduledScans;
        }

        /// <summary>
        /// With a mix of flags, such as net protection on and the other two off, this and
        /// AreAllProtectionsDisabled both return false.
        /// </summary>
        public bool AreAllProtectionsEnabled()
        {
            return ShouldStartNetProtection && ShouldStartRealtimeProtection && ShouldStartScheduledScans;
        }
    }
}
