/*
 * Runs the home VPN dashboard: the two-part status title, the safety state and the child panels
 * that make up the dashboard. VPN state and pause state messages both feed UpdateProtectionStatus
 * or SetPauseStatus, and pause wins: while paused, VPN state changes do not touch the title.
 * Countdown messages rewrite the paused subtitle in place. Onboarding messages switch an animation
 * pause flag, and a connect request is passed to the VPN service.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using TelleRen.Scan.Models;
using Calvelix.Application;
using Calvelix.Application.Languages;
using Calvelix.Application.Languages.Extensions;
using Calvelix.Controls.CustomComponents;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Analytics.EventsParameters.VpnEvents;
using Calvelix.Domain.Application;
using Calvelix.Domain.Locations;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Features.DynamicOnboarding.Messages;
using Calvelix.HomeTips.ViewModels;
using Calvelix.Notifications.HomeNotifications.Messages;
using Calvelix.Notifications.HomeNotifications.ViewModels;
using Calvelix.ServiceContracts.PauseVpn;

namespace Calvelix.Home.ViewModels;

public class VpnDashboardViewModel :
    AppScreen,
    IHandle<VpnStateChanged>,
    IHandle<PauseVpnCountdownUpdated>,
    IHandle<PauseVpnState>,
    IHandle<StartVpnOnboarding>,
    IHandle<EndVpnOnboarding>,
    IHandle<StartOnboarding>,
    IHandle<EndOnboarding>
{
    /// <summary>
    /// The title holds a main part and an optional subtitle; they are always set together through
    /// SetTitle.
    /// </summary>
    public StatusTitleModel Title { get; } = new();

    private readonly VpnService _vpn;
    private readonly IVpnConnectionManager _vpnConnectionManager;
    private readonly string _countdownFormat;
    private readonly ITranslation _titleConnecting;
    private readonly ITranslation _titleConnect;
    private readonly ITranslation _titleConnected;
    private readonly ITranslation _titlePaused;
    private readonly ITranslation _titleAndSafe;
    private readonly ITranslation _titleToStaySafe;
    /// <summary>
    /// This one translation is both the paused subtitle and the countdown target, so updating its
    /// arguments changes the subtitle that SetPauseStatus placed in the title.
    /// </summary>
    private readonly ITranslation _titleMinutesShortForm;
    private bool _isAnimationsPaused;
    private SafetyState _safetyState;

    public VpnDashboardViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IVpnConnectionManager vpnConnectionManager,
        NotificationsHeaderViewModel.Factory notificationsFactory,
        ConnectionRatingViewModel connectionRating,
        VpnConnectionControlViewModel vpnConnectionControl,
        VpnService vpn,
        ConnectionMetricsViewModel connectionMetrics,
        TimeFormatOptions timeFormatOptions)
        : base(eventAggregator, analyticsController)
    {
        _vpnConnectionManager = vpnConnectionManager;
        _vpn = vpn;
        _countdownFormat = timeFormatOptions.HourMinutesSecondsTimeFormat;

        Notifications = notificationsFactory(true);
        ConnectionRating = connectionRating;
        VpnConnectionControl = vpnConnectionControl;

        // The Connecting text is formatted with the "{0}..." pattern and is used for both
        // connecting and disconnecting.
        _titleConnecting = GetTranslation("Connecting").Format("{0}...");
        _titleConnect = GetTranslation("Vpn_Dashboard_Connect");
        _titleConnected = GetTranslation("Vpn_Dashboard_Connected");
        _titleAndSafe = GetTranslation("Vpn_Dashboard_AndSafe");
        _titleToStaySafe = GetTranslation("Vpn_Dashboard_ToStaySafe");
        _titleMinutesShortForm = GetTranslation("Vpn_Dashboard_PausedFor");
        _titlePaused = GetTranslation("Home_Paused");

        // Until the first state message arrives, the dashboard shows Unsafe with the Connect / to
        // stay safe title.
        SafetyState = SafetyState.Unsafe;
        Title.SetTitle(_titleConnect, _titleToStaySafe);
        ConnectionMetrics = connectionMetrics;
    }

    public ConnectionRatingViewModel ConnectionRating { get; }
    public VpnConnectionControlViewModel VpnConnectionControl { get; }
    public NotificationsHeaderViewModel Notifications { get; }
    public ConnectionMetricsViewModel ConnectionMetrics { get; }

    /// <summary>
    /// Both state properties read the manager live; only VpnState raises a change notification, in
    /// the VpnStateChanged handler.
    /// </summary>
    public VpnState VpnState => _vpnConnectionManager.VpnState;

    public PauseStates PauseState => _vpnConnectionManager.PauseVpnState;

    public SafetyState SafetyState
    {
        get => _safetyState;
        set => Set(ref _safetyState, value);
    }

    public bool IsAnimationsPaused
    {
        get => _isAnimationsPaused;
        set => Set(ref _isAnimationsPaused, value);
    }

    /// <summary>
    /// Assigns the flag and wraps the assignment's value in a completed task. StartOnboarding
    /// pauses animations and EndOnboarding resumes them, while the VPN onboarding pair does the
    /// reverse.
    /// </summary>
    public Task HandleAsync(EndOnboarding message, CancellationToken cancellationToken) => Task.FromResult(IsAnimationsPaused = false);

    public Task HandleAsync(EndVpnOnboarding message, CancellationToken cancellationToken) => Task.FromResult(IsAnimationsPaused = true);

    public Task HandleAsync(PauseVpnCountdownUpdated message, CancellationToken cancellationToken)
    {
        // While connecting or disconnecting, countdown ticks are ignored and the paused subtitle
        // keeps its last value.
        if (VpnState is not (VpnState.Connecting or VpnState.Disconnecting))
        {
            SetPauseSafetyState(message.CountdownInSeconds);
        }

        return Task.CompletedTask;
    }

    public Task HandleAsync(PauseVpnState message, CancellationToken cancellationToken)
    {
        switch (message.State)
        {
            // Leaving or not being in a pause recomputes the title and safety state from the VPN
            // state as the manager currently reports it.
            case PauseStates.Disabled:
            case PauseStates.Disabling:
            case PauseStates.Resuming:
                UpdateProtectionStatus(VpnState);
                break;
            case PauseStates.Pausing:
            // Pausing and Paused both show the paused title with the countdown subtitle and force
            // Unsafe.
            case PauseStates.Paused:
                SetPauseStatus();
                break;
            // Any other pause value changes nothing.
            default:
                return Task.CompletedTask;
        }

        return Task.CompletedTask;
    }

    public Task HandleAsync(StartOnboarding message, CancellationToken cancellationToken) => Task.FromResult(IsAnimationsPaused = true);

    public Task HandleAsync(StartVpnOnboarding message, CancellationToken cancellationToken) => Task.FromResult(IsAnimationsPaused = false);

    public Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
    {
        // While paused, a VPN state change leaves the paused title and safety state alone;
        // VpnState is still notified so bindings reading it update.
        if (PauseState != PauseStates.Paused)
        {
            UpdateProtectionStatus(message.State);
        }

        NotifyOfPropertyChange(nameof(VpnState));
        return Task.CompletedTask;
    }

    public async Task ConnectTo(Location location, ConnectionChangeIntent label)
    {
        // Sends the chosen location and intent to the VPN service, always with the Regular
        // connection reason.
        await _vpn.TryConnect(location, label, ConnectionReason.Regular);
    }

    public async Task VpnDashboardViewLoaded()
      => await EventAggregator.PublishOnUIThreadAsync(new VpnDashboardViewLoadedMessage());

    private void SetTitle(VpnState vpnState)
    {
        switch (vpnState)
        {
            // Connecting and Disconnecting share the same title and have no subtitle.
            case VpnState.Connecting or VpnState.Disconnecting:
                Title.SetTitle(_titleConnecting, null);
                break;
            case VpnState.Connected:
                Title.SetTitle(_titleConnected, _titleAndSafe);
                break;
            // Disconnected or Disabled only resets to the Connect title when no pause is involved;
            // during Pausing, Disabling or Resuming the previous title stays.
            case VpnState.Disconnected when PauseState == PauseStates.Disabled:
            case VpnState.Disabled when PauseState == PauseStates.Disabled:
                Title.SetTitle(_titleConnect, _titleToStaySafe);
                break;
        }
    }

    private static SafetyState MapSafetyState(VpnState vpnState) => vpnState switch
    {
        VpnState.Connected => SafetyState.Safe,
        VpnState.Connecting => SafetyState.Neutral,
        VpnState.Disconnecting => SafetyState.Neutral,
        VpnState.Disconnected => SafetyState.Unsafe,
        VpnState.Disabled => SafetyState.Unsafe,
        _ => throw new InvalidEnumArgumentException(nameof(vpnState), (int)vpnState, vpnState.GetType())
    };

    private void SetPauseSafetyState(double countdownInSeconds)
    {
        // For example, 125 seconds becomes a TimeSpan of 2 minutes 5 seconds, rendered with the
        // configured hour-minute-second format under invariant culture.
        var countdown = TimeSpan.FromSeconds(countdownInSeconds).ToString(_countdownFormat, CultureInfo.InvariantCulture);
        _titleMinutesShortForm.TranslateWithArgs(countdown);
    }

    private void SetPauseStatus()
    {
        // Being paused always counts as Unsafe, whatever the VPN state is.
        SafetyState = SafetyState.Unsafe;
        Title.SetTitle(_titlePaused, _titleMinutesShortForm);
    }

    private void UpdateProtectionStatus(VpnState vpnState)
    {
        // Safety state is set before the title; SetTitle may leave the title unchanged, but the
        // safety state is always updated.
        SafetyState = MapSafetyState(vpnState);
        SetTitle(vpnState);
    }
}
