namespace Calvelix.Localization;

/// <summary>
/// Keys of the account screens' texts in the app's string resources (Texts.resx), passed to
/// GetTranslation so that the text follows the chosen language.
/// </summary>
public static class AccountTexts
{
    public const string ChangePasswordScreen_Error_CouldntChangePassword = nameof(ChangePasswordScreen_Error_CouldntChangePassword);
    public const string ChangePasswordScreen_ScreenHeaderText = nameof(ChangePasswordScreen_ScreenHeaderText);
}
