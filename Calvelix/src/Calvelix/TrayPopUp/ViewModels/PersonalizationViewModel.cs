/*
 * Backs the screen where the user picks which tiles the tray pop-up shows. Activation loads
 * TrayPopUpSettings from storage, and ToggleSetting flips one flag on that loaded object and
 * reports the new value to analytics. SavePersonalization writes the object back and, like
 * CancelPersonalization, publishes ShowPersonalizationScreenMessage(false) to close the screen;
 * cancel writes nothing. ToggleSetting and SavePersonalization rely on ActivateAsync having loaded
 * the settings first.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Features.FeaturesAvailability;
using Calvelix.Domain.Features.FeaturesAvailability.Events;
using Calvelix.Domain.Settings;
using Calvelix.Infrastructure.Antivirus.Compatibility;
using Calvelix.TrayPopUp.Enums;
using Calvelix.TrayPopUp.Messages;
using Calvelix.Utilities;

namespace Calvelix.TrayPopUp.ViewModels;

public class PersonalizationViewModel :
    AppScreen,
    IHandle<AvailableFeaturesChanged>
{
    private readonly IAntivirusCompatibilityChecker _antivirusCompatibilityChecker;
    private readonly SettingsStorage _settingsStorage;

    private bool _isVisible;
    private bool _isAntivirusVisible;
    private TrayPopUpSettings _trayPopUpSettings;

    public PersonalizationViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IAntivirusCompatibilityChecker antivirusCompatibilityChecker,
        SettingsStorage settingsStorage)
        : base(eventAggregator, analyticsController)
    {
        _antivirusCompatibilityChecker = antivirusCompatibilityChecker;
        _settingsStorage = settingsStorage;
    }

    public bool IsVisible
    {
        get => _isVisible;
        set => Set(ref _isVisible, value);
    }

    public bool IsAntivirusVisible
    {
        get => _isAntivirusVisible;
        set => Set(ref _isAntivirusVisible, value);
    }

    public TrayPopUpSettings TrayPopUpSettings
    {
        get => _trayPopUpSettings;
        private set => Set(ref _trayPopUpSettings, value);
    }

    /// <summary>
    /// Each read creates a new delegate that starts CancelPersonalization; whoever invokes the
    /// Action cannot await it.
    /// </summary>
    public Action? ExitAction => async () => await CancelPersonalization();

    public Task HandleAsync(AvailableFeaturesChanged message, CancellationToken cancellationToken)
    {
        // Same rule as the tray pop-up: antivirus tiles are offered only on a compatible system
        // whose available features include Antivirus.
        IsAntivirusVisible = _antivirusCompatibilityChecker.IsAntivirusCompatible() &&
                             message.AvailableFeatures.Contains(AvailableFeature.Antivirus);

        return Task.CompletedTask;
    }

    public void ToggleSetting(TrayPopUpSetting setting)
    {
        // A value not listed here leaves every flag unchanged but still sends an event, which
        // reports False.
        switch (setting)
        {
            case TrayPopUpSetting.KillSwitch:
                TrayPopUpSettings.IsKillSwitchVisible = !TrayPopUpSettings.IsKillSwitchVisible;
                break;
            case TrayPopUpSetting.AutoConnect:
                TrayPopUpSettings.IsAutoConnectVisible = !TrayPopUpSettings.IsAutoConnectVisible;
                break;
            case TrayPopUpSetting.CleanWeb:
                TrayPopUpSettings.IsCleanWebVisible = !TrayPopUpSettings.IsCleanWebVisible;
                break;
            case TrayPopUpSetting.StartWithWin:
                TrayPopUpSettings.IsStartWithWindowsVisible = !TrayPopUpSettings.IsStartWithWindowsVisible;
                break;
            case TrayPopUpSetting.QuickScan:
                TrayPopUpSettings.IsQuickScanVisible = !TrayPopUpSettings.IsQuickScanVisible;
                break;
            case TrayPopUpSetting.FullScan:
                TrayPopUpSettings.IsFullScanVisible = !TrayPopUpSettings.IsFullScanVisible;
                break;
        }

        // The event is sent after the flip, so it reports the new state: turning quick scan on
        // sends PersonalizingQuickScanVisible with True.
        AnalyticsController.TriggerEvent("TrayPopUp", $"Personalizing{setting}Visible",
            GetSettingVisibility(setting).ToString()).Forget();
    }

    public async Task CancelPersonalization()
    {
        await PublishMessageSilently(new ShowPersonalizationScreenMessage(false));
    }

    public async Task SavePersonalization()
    {
        // Saves the field that ToggleSetting has been editing, then closes the screen.
        await _settingsStorage.SaveTrayPopUpSettings(_trayPopUpSettings);
        await PublishMessageSilently(new ShowPersonalizationScreenMessage(false));
    }

    internal override async Task ActivateAsync()
    {
        // Reloads from storage on each activation.
        await LoadTrayPopUpSettings();
    }

    private bool GetSettingVisibility(TrayPopUpSetting setting) => setting switch
    {
        TrayPopUpSetting.KillSwitch => TrayPopUpSettings.IsKillSwitchVisible,
        TrayPopUpSetting.AutoConnect => TrayPopUpSettings.IsAutoConnectVisible,
        TrayPopUpSetting.CleanWeb => TrayPopUpSettings.IsCleanWebVisible,
        TrayPopUpSetting.StartWithWin => TrayPopUpSettings.IsStartWithWindowsVisible,
        TrayPopUpSetting.QuickScan => TrayPopUpSettings.IsQuickScanVisible,
        TrayPopUpSetting.FullScan => TrayPopUpSettings.IsFullScanVisible,
        _ => false
    };

    private async Task LoadTrayPopUpSettings()
    {
        TrayPopUpSettings = await _settingsStorage.GetTrayPopUpSettings();
    }
}
