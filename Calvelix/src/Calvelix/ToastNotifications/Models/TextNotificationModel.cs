namespace Calvelix.ToastNotifications.Models;

/// <summary>
/// A toast's text: the translation key, and the value put into the text where it has a place
/// for one.
/// </summary>
public record TextNotificationModel(string TranslationKey, object? TranslationParameter = null);
