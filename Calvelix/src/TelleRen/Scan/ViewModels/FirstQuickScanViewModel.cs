/*
 * Screen offering the first quick scan when none has run or is running. On activation it reads the
 * dark-mode setting into IsDarkMode for the view. BeginQuickScan starts a quick scan and then
 * returns the AntivirusMain router to its first screen.
 */
using Caliburn.Micro;
using TelleRen.Common.Options;
using Calvelix.Application;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Settings;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Routing.Models;
using System.Threading.Tasks;

namespace TelleRen.Scan.ViewModels;

public class FirstQuickScanViewModel : AppScreen
{
    private readonly IAppNavigator _appNavigator;
    private readonly IScanClient _scanClient;
    private readonly SettingsStorage _settingsStorage;
    private readonly AntivirusOptions _antivirusOptions;
    private bool _isDarkMode;

    public FirstQuickScanViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IScanClient scanClient,
        IAppNavigator appNavigator,
        SettingsStorage settingsStorage,
        AntivirusOptions antivirusOptions)
            : base(eventAggregator, analyticsController)
    {
        _scanClient = scanClient;
        _settingsStorage = settingsStorage;
        _antivirusOptions = antivirusOptions;
        _appNavigator = appNavigator;
    }

    public bool IsDarkMode
    {
        get => _isDarkMode;
        set => Set(ref _isDarkMode, value);
    }

    public async Task BeginQuickScan()
    {
        await _scanClient.StartQuickScan();
        // Navigation happens only after the start request completes.
        await _appNavigator.GoToFirstScreen(RouterType.AntivirusMain);
    }

    internal override async Task ActivateAsync()
    {
        // The setting is read on each activation, and the setter raises a change notification so
        // the view updates.
        IsDarkMode = await _settingsStorage.GetIsDarkMode();
    }
}
