/*
 * Category names for analytics events; most are PascalCase strings taken from nameof.
 */
namespace Calvelix.Domain.Analytics.EventsParameters;

public static class AnalyticCategories
{
    /// <summary>
    /// Hyphenated literal, unlike the nameof-based entries, so its value does not follow the
    /// constant's name.
    /// </summary>
    public const string NonInteractive = "non-interactive";
    public const string VpnState = nameof(VpnState);
    public const string ScreenView = nameof(ScreenView);
    public const string Dialog = nameof(Dialog);
    public const string ButtonClick = nameof(ButtonClick);
    public const string CheckBoxClick = nameof(CheckBoxClick);
    public const string SettingsChange = nameof(SettingsChange);
    public const string AntivirusScanState = nameof(AntivirusScanState);
    public const string AppStatus = nameof(AppStatus);
    public const string Status = nameof(Status);
    public const string MouseHover = nameof(MouseHover);
    /// <summary>
    /// Carries the same string as AnalyticActions.Notification, held as a separate constant.
    /// </summary>
    public const string Notification = nameof(Notification);
    public const string FeatureRating = nameof(FeatureRating);
    public const string Logout = nameof(Logout);
    public const string LocationsScreen = nameof(LocationsScreen);
    public const string ActiveUser = nameof(ActiveUser);
    /// <summary>
    /// Lowercase literal, so renaming the constant does not change the value.
    /// </summary>
    public const string Onboarding = "onboarding";
}
