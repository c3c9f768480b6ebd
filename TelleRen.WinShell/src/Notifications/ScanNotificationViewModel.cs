/*
 * Supplies the scan notification view with its theme flag and localized text, both read through
 * the settings repository passed in.
 */
using TelleRen.WinShell.Repositories;
using TelleRen.WinShell.Resources.Translations;

namespace TelleRen.WinShell.Notifications
{
    public class ScanNotificationViewModel
    {
        private readonly ISettingsRepository _settings;

        public ScanNotificationViewModel(ISettingsRepository settings)
        {
            _settings = settings;
            // Dark mode is read once at construction. The text is looked up on every read of
            // NotificationText, using the stored culture rather than the thread's culture.
            IsDarkMode = settings.GetIsDarkMode();
        }

        public bool IsDarkMode { get; }
        public string NotificationText => GetNotificationText();

        private string GetNotificationText()
        {
            return Texts.ResourceManager.GetString(nameof(Texts.Notification_ScanInProgress), _settings.GetCulture());
        }
    }
}
