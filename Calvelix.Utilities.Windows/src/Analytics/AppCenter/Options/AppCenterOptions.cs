/*
 * Settings for App Center startup: a key used as the app secret and an enable flag. The two
 * constants name configuration sections, one of them for Arm64.
 */
namespace Calvelix.Utilities.Windows.Analytics.AppCenter.Options
{
    public class AppCenterOptions
    {
        public const string ConfigurationSection = "AppCenter";
        public const string ConfigurationSectionForArm64 = "AppCenterArm64";

        public required string AppCenterKey { get; init; }
        public required bool IsEnabled { get; init; }
    }
}
