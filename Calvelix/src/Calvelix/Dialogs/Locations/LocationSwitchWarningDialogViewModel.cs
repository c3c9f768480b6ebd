using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Languages;

namespace Calvelix.Dialogs.Locations;

/// <summary>
/// Warns that switching the location drops the current connection for a moment; the user may
/// turn the warning off for good.
/// </summary>
public class LocationSwitchWarningDialogViewModel : DialogScreen
{
    private readonly ISettingsStorage _settingsStorage;
    private bool _doNotShowAgain;

    public LocationSwitchWarningDialogViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController,
        ILegacyDialogManager dialogManager, ICultureController cultureController, ISettingsStorage settingsStorage)
        : base(eventAggregator, analyticsController, dialogManager, cultureController)
    {
        _settingsStorage = settingsStorage;
    }

    public bool DoNotShowAgain
    {
        get => _doNotShowAgain;
        set => Set(ref _doNotShowAgain, value);
    }

    public async Task Continue()
    {
        if (DoNotShowAgain)
        {
            await _settingsStorage.SaveIsLocationSwitchWarningDisabled();
        }

        await TryCloseAsync(true);
    }

    public Task Cancel() => TryCloseAsync(false);
}
