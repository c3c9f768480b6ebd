/*
 * Drives the webcam protection toggle in settings. It shows the setup status, whether protection
 * is on and whether the feature is enabled. It also lets the user install protection, turn it on
 * or off, restart the device or open the trusted apps screen. Opening the screen reads all three
 * values from the webcam protection client and may show a one-time installation-failed dialog.
 * After that, event-aggregator messages keep the values current, including the outcome of a toggle
 * the user requested, and the installation-finished message completes the install command.
 */
using System.Windows.Input;
using Calvelix.Application.Commands;
using Calvelix.Infrastructure.Antivirus.Clients;
using TelleRen.TrustedApps.ViewModels;
using Calvelix.AntivirusService.Contracts.WebcamProtection.Events;
using TelleRen.WebcamProtection.ViewModels;
using Calvelix.AntivirusService.Contracts.WebcamProtection.Models;
using Calvelix.Utilities.Device;
using Caliburn.Micro;
using Calvelix.Domain.Analytics;
using Calvelix.Application;
using Calvelix.ToastNotifications;
using TelleRen.Analytics;
using Calvelix.Dialogs;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Settings;
using Calvelix.Utilities;

namespace TelleRen.Settings.ViewModels;

public sealed class
    WebcamProtectionToggleViewModel :
        AppScreen,
        IHandle<WebcamProtectionStateChanged>,
        IHandle<WebcamProtectionStateChangeFailed>,
        IHandle<WebcamProtectionInstallationFinished>,
        IHandle<WebcamProtectionFeatureEnabled>,
        IHandle<WebcamProtectionFeatureDisabled>
{
    private readonly IWebcamProtectionClient _webcamProtectionClient;
    private readonly IFeatureToastNotificationService _featureToastNotificationService;
    private readonly IWebcamProtectionAnalytics _webcamProtectionAnalytics;
    private readonly IDeviceService _deviceService;
    private readonly IAntivirusDialogManager _dialogManager;
    private readonly IAppNavigator _appNavigator;
    private readonly SettingsStorage _settingsStorage;
    /// <summary>
    /// Kept as a field, not only inside InstallLinkCommands, so that the installation-finished
    /// handler can call Complete on it.
    /// </summary>
    private readonly CompletableRelayCommand _installCommand;
    /// <summary>
    /// Null while a user-requested change is pending; a state-changed or state-change-failed
    /// message sets it back to a definite value.
    /// </summary>
    private bool? _isWebcamProtectionOn;
    private WebcamProtectionStatus _webcamProtectionStatus;
    private bool _isWebcamProtectionFeatureEnabled;

    public WebcamProtectionToggleViewModel(IEventAggregator eventAggregator,
        IWebcamProtectionClient webcamProtectionClient,
        IAnalyticsController analyticsController,
        IFeatureToastNotificationService featureToastNotificationService,
        IWebcamProtectionAnalytics webcamProtectionAnalytics,
        IDeviceService deviceService,
        IAntivirusDialogManager dialogManager,
        IAppNavigator appNavigator,
        SettingsStorage settingsStorage) : base(eventAggregator, analyticsController)
    {
        _webcamProtectionClient = webcamProtectionClient;
        _featureToastNotificationService = featureToastNotificationService;
        _webcamProtectionAnalytics = webcamProtectionAnalytics;
        _deviceService = deviceService;
        _dialogManager = dialogManager;
        _settingsStorage = settingsStorage;
        _appNavigator = appNavigator;
        // The lambda returns the task from StartInstallation. The install list and the restart
        // list each hold exactly one command for their link.
        _installCommand = new CompletableRelayCommand(_ => StartInstallation());
        InstallLinkCommands = [_installCommand];
        RestartLinkCommands = [new RelayCommand(_ => RestartDevice())];
    }

    public ICollection<ICommand> InstallLinkCommands { get; }
    public ICollection<ICommand> RestartLinkCommands { get; }

    public WebcamProtectionStatus WebcamProtectionStatus
    {
        get => _webcamProtectionStatus;
        private set => Set(ref _webcamProtectionStatus, value);
    }

    public bool? IsWebcamProtectionOn
    {
        get => _isWebcamProtectionOn;
        private set => Set(ref _isWebcamProtectionOn, value);
    }

    public bool IsWebcamProtectionFeatureEnabled
    {
        get => _isWebcamProtectionFeatureEnabled;
        private set => Set(ref _isWebcamProtectionFeatureEnabled, value);
    }

    /// <summary>
    /// Order matters here: the setup status has to be fetched before
    /// ShowInstallFailedDialogIfNeeded checks it. Any call that fails leaves its property at the
    /// previous value.
    /// </summary>
    internal override async Task ScreenOpened()
    {
        (await _webcamProtectionClient.GetWebcamProtectionSetupStatus()).OnSuccess(status => WebcamProtectionStatus = status);
        (await _webcamProtectionClient.IsWebcamProtectionOn()).OnSuccess(isOn => IsWebcamProtectionOn = isOn);
        (await _webcamProtectionClient.IsWebcamProtectionFeatureEnabled()).OnSuccess(isEnabled => IsWebcamProtectionFeatureEnabled = isEnabled);
        await ShowInstallFailedDialogIfNeeded();
    }

    public Task HandleAsync(WebcamProtectionFeatureDisabled message, CancellationToken cancellationToken)
    {
        IsWebcamProtectionFeatureEnabled = false;
        return Task.CompletedTask;
    }

    public Task HandleAsync(WebcamProtectionFeatureEnabled message, CancellationToken cancellationToken)
    {
        IsWebcamProtectionFeatureEnabled = true;
        return Task.CompletedTask;
    }

    /// <summary>
    /// Records the final setup status and completes the install command that started the
    /// installation.
    /// </summary>
    public Task HandleAsync(WebcamProtectionInstallationFinished message, CancellationToken cancellationToken)
    {
        WebcamProtectionStatus = message.Status;
        _installCommand.Complete();

        return Task.CompletedTask;
    }

    public Task HandleAsync(WebcamProtectionStateChanged message, CancellationToken cancellationToken)
    {
        IsWebcamProtectionOn = message.IsOn;

        return Task.CompletedTask;
    }

    /// <summary>
    /// Restores the toggle to the state the service reports after the failure, which replaces the
    /// pending null set by ToggleWebcamProtection.
    /// </summary>
    public Task HandleAsync(WebcamProtectionStateChangeFailed message, CancellationToken cancellationToken)
    {
        IsWebcamProtectionOn = message.IsOnNow;
        return Task.CompletedTask;
    }

    public async Task StartInstallation()
    {
        await _webcamProtectionClient.StartInstallation();
    }

    public void RestartDevice()
    {
        _deviceService.Restart();
    }

    /// <summary>
    /// A request that matches the current state does nothing. A pending null equals neither true
    /// nor false, so a second request made while one is pending still goes through. Example: with
    /// protection on, a request for false sets null, records analytics, stops protection and then
    /// runs the feedback toast check. Enabling returns right after the start call and shows no
    /// toast.
    /// </summary>
    public async Task ToggleWebcamProtection(bool isEnabled)
    {
        if (IsWebcamProtectionOn == isEnabled)
        {
            return;
        }

        // The new value is not set here; the property waits for the service's state message.
        IsWebcamProtectionOn = null;

        _webcamProtectionAnalytics.WebcamProtectionChangedByUser(isEnabled);

        if (isEnabled)
        {
            await _webcamProtectionClient.StartWebcamProtection();
            return;
        }

        await _webcamProtectionClient.StopWebcamProtection();

        await _featureToastNotificationService.ShowAntivirusFeatureFeedbackIfNeeded<WebcamProtectionFeedbackViewModel>("WebcamProtection");
    }

    public async Task NavigateToTrustedAppScreen()
    {
        await _appNavigator.OpenScreen<TrustedAppsViewModel>();
    }

    private async Task ShowInstallFailedDialogIfNeeded()
    {
        // The stored flag is read first on every call. The dialog is shown only when the flag is
        // unset and the status is FailedToInstall.
        if (!await _settingsStorage.GetWasNotifiedAboutFailedWebcamProtectionInstallation() &&
            WebcamProtectionStatus == WebcamProtectionStatus.FailedToInstall)
        {
            // The flag is saved before the dialog is shown, so later openings skip the dialog even
            // if showing it throws.
            await _settingsStorage.SaveWasNotifiedAboutFailedWebcamProtectionInstallation(true);
            await _dialogManager.ShowWebcamProtectionInstallationWentWrong();
        }
    }
}
