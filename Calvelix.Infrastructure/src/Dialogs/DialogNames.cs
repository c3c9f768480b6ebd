/*
 * Holds dialog name keys. Because of nameof, each value equals its constant's name, so renaming a
 * constant changes the key string.
 */
namespace Calvelix.Infrastructure.Dialogs;

public static class DialogNames
{
    public const string AntivirusRedesignOnboarding = nameof(AntivirusRedesignOnboarding);
    public const string AntivirusArmOnboarding = nameof(AntivirusArmOnboarding);
    public const string AntivirusRepair = nameof(AntivirusRepair);
    public const string WebContentBlockerSetup = nameof(WebContentBlockerSetup);
}
