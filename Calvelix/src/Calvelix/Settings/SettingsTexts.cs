namespace Calvelix.Settings;

/// <summary>
/// Keys of the settings screens' texts in the app's string resources (Texts.resx), passed to
/// GetTranslation so that the text follows the chosen language.
/// </summary>
public static class SettingsTexts
{
    public const string AutoConnectSettingsScreen_Header_Text = nameof(AutoConnectSettingsScreen_Header_Text);
    public const string EmailScamChecker_Settings_Header = nameof(EmailScamChecker_Settings_Header);
    public const string GetHelp = nameof(GetHelp);
    public const string HelpGuidesHeader_Text = nameof(HelpGuidesHeader_Text);
    public const string HelpSettingsScreen_FindSolution_Button_Title_Text = nameof(HelpSettingsScreen_FindSolution_Button_Title_Text);
}
