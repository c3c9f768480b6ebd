using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Features.SplitTunneling;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Events;
using Calvelix.Utilities;

namespace Calvelix.Features.SplitTunneling.ViewModels;

/// <summary>
/// The split tunneling (bypasser) screen: the applications and the websites that bypass the VPN,
/// each activated together with this screen, with the on/off switches of both and the choice of
/// the app mode (bypass the VPN, or route only the selected apps via the VPN: the reverse mode).
/// The switches show the stored flags and follow their status-changed messages.
/// </summary>
public class SplitTunnelingViewModel : AppScreen, IWithHeader, IHandle<AppSplitTunnelStatusChanged>,
    IHandle<ReverseAppSplitTunnelStatusChanged>, IHandle<WebsitesSplitTunnelStatusChanged>
{
    private readonly IAppSplitTunnelingService _appSplitTunnelingService;
    private readonly IIpSplitTunnelingManager _ipSplitTunnelingManager;
    private readonly IUserSettingsStorage _userSettingsStorage;

    private bool _isAppModeOn;
    private bool _isReverseAppModeOn;
    private bool _isReverse;
    private bool _isWebsitesSplitTunnelingEnabled;

    public SplitTunnelingViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController,
        SplitTunnelingApplicationsViewModel applications, SplitTunnelingWebsitesViewModel websites,
        IAppSplitTunnelingService appSplitTunnelingService, IIpSplitTunnelingManager ipSplitTunnelingManager,
        IUserSettingsStorage userSettingsStorage)
        : base(eventAggregator, analyticsController)
    {
        _appSplitTunnelingService = appSplitTunnelingService;
        _ipSplitTunnelingManager = ipSplitTunnelingManager;
        _userSettingsStorage = userSettingsStorage;
        Applications = applications;
        Websites = websites;
        Applications.ActivateWith(this);
        Websites.ActivateWith(this);
        HeaderModel = new NavigationScreenHeaderModel { HeaderText = GetTranslation("Bypasser_HeaderText") };
    }

    public SplitTunnelingApplicationsViewModel Applications { get; }

    public SplitTunnelingWebsitesViewModel Websites { get; }

    public NavigationScreenHeaderModel HeaderModel { get; }

    /// <summary>
    /// On while either app mode is on.
    /// </summary>
    public bool IsAppSplitTunnelingEnabled => _isAppModeOn || _isReverseAppModeOn;

    /// <summary>
    /// The chosen app mode: the mode that is on (reverse when both are, as the service applies it);
    /// while neither is on, the choice is kept here until applications are turned on.
    /// </summary>
    public bool IsReverse
    {
        get => _isReverse;
        private set => Set(ref _isReverse, value);
    }

    public bool IsWebsitesSplitTunnelingEnabled
    {
        get => _isWebsitesSplitTunnelingEnabled;
        private set => Set(ref _isWebsitesSplitTunnelingEnabled, value);
    }

    public Task HandleAsync(AppSplitTunnelStatusChanged message, CancellationToken cancellationToken)
    {
        SetAppModeStatus(false, message.IsOn);
        return Task.CompletedTask;
    }

    public Task HandleAsync(ReverseAppSplitTunnelStatusChanged message, CancellationToken cancellationToken)
    {
        SetAppModeStatus(true, message.IsOn);
        return Task.CompletedTask;
    }

    public Task HandleAsync(WebsitesSplitTunnelStatusChanged message, CancellationToken cancellationToken)
    {
        IsWebsitesSplitTunnelingEnabled = message.IsOn;
        return Task.CompletedTask;
    }

    /// <summary>
    /// The switch changes when the saved flag's status-changed message arrives.
    /// </summary>
    public Task ToggleAppSplitTunneling() => IsAppSplitTunnelingEnabled
        ? _appSplitTunnelingService.SaveAndDisableAppSplitTunneling(IsReverse)
        : _appSplitTunnelingService.SaveAndEnableAppSplitTunneling(IsReverse);

    public Task BypassVpn() => ChangeAppSplitTunnelingMode(false);

    public Task RouteViaVpn() => ChangeAppSplitTunnelingMode(true);

    public Task ToggleWebsitesSplitTunneling() => IsWebsitesSplitTunnelingEnabled
        ? _ipSplitTunnelingManager.DisableIpSplitTunneling()
        : _ipSplitTunnelingManager.EnableIpSplitTunneling();

    internal override System.Threading.Tasks.Task ActivateAsync()
    {
        AnalyticsController.TriggerScreenViewEvent("SettingsBypasser").Forget();
        return base.ActivateAsync();
    }

    internal override async Task InitializeAsync()
    {
        var settings = await _userSettingsStorage.GetUserSettings();
        SetAppModeStatus(false, settings.SplitTunneling);
        SetAppModeStatus(true, settings.ReverseAppSplitTunnelingEnabled);
        IsWebsitesSplitTunnelingEnabled = settings.IpSplitTunneling;
    }

    /// <summary>
    /// While applications are on, the old mode is switched off before the new one is switched on.
    /// </summary>
    private async Task ChangeAppSplitTunnelingMode(bool isReverse)
    {
        if (IsReverse == isReverse)
        {
            return;
        }

        if (IsAppSplitTunnelingEnabled)
        {
            await _appSplitTunnelingService.SaveAndDisableAppSplitTunneling(IsReverse);
            await _appSplitTunnelingService.SaveAndEnableAppSplitTunneling(isReverse);
        }

        IsReverse = isReverse;
    }

    private void SetAppModeStatus(bool isReverse, bool isOn)
    {
        if (isReverse)
        {
            _isReverseAppModeOn = isOn;
        }
        else
        {
            _isAppModeOn = isOn;
        }

        if (isOn)
        {
            IsReverse = isReverse;
        }

        NotifyOfPropertyChange(nameof(IsAppSplitTunnelingEnabled));
    }
}
