using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Languages;

namespace Calvelix.Dialogs.KillSwitch;

/// <summary>
/// Explains the kill switch when it is turned on; the user can ask not to be told again.
/// </summary>
public class KillSwitchNotificationDialogViewModel : DialogScreen
{
    private readonly SettingsStorage _settingsStorage;

    public KillSwitchNotificationDialogViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController,
        ILegacyDialogManager dialogManager, ICultureController cultureController, SettingsStorage settingsStorage)
        : base(eventAggregator, analyticsController, dialogManager, cultureController)
    {
        _settingsStorage = settingsStorage;
    }

    public Task Close() => TryCloseAsync();

    public async Task DoNotShowAgain()
    {
        await _settingsStorage.SaveKillSwitchNotificationsEnabled(false);
        await TryCloseAsync();
    }
}
