/*
 * Handles the main connect button by choosing an action from the cached VPN state and pause state.
 * Both states come from aggregator messages, and VpnState is also read from the connection manager
 * when the view attaches. A click cancels an active pause, quick-connects when disconnected, or
 * warns while connecting and offers a disconnect. When connected, it either disconnects or shows
 * the pause-schedule dialog once. IsPauseOnDisconnectShown decides between those two using a
 * stored flag, the auto-connect setting and a stored deadline.
 */
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Calvelix.Application;
using Calvelix.Application.Initialization;
using Calvelix.Application.Resources;

using Calvelix.Common.Models;
using Calvelix.Common.Notifications.Analytics;
using Calvelix.Common.Notifications.Dialogs.Models;
using Calvelix.Common.Notifications.Dialogs.Notifiers;
using Calvelix.Common.Routing.Services;
using Calvelix.Dialogs;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Analytics.EventsParameters.VpnEvents;
using Calvelix.Domain.Analytics.PauseVpn;
using Calvelix.Domain.Application;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Interfaces;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Features.DynamicOnboarding.Models;
using Calvelix.Infrastructure.SoftwareDefinedNetwork;
using Calvelix.Locations.ViewModels;
using Calvelix.ServiceContracts.PauseVpn;
using Calvelix.Utilities;
using Calvelix.Utilities.Timing;
using System;
using System.Threading;
using System.Threading.Tasks;
using Calvelix.Locations.Enums;
using Calvelix.Routing.Models;

namespace Calvelix.Home.ViewModels;

public class ConnectButtonViewModel : AppScreen,
    IHandle<VpnStateChanged>,
    IHandle<PauseVpnState>
{
    private readonly Calvelix.Dialogs.ILegacyDialogManager _dialogManager;
    private readonly IVpnConnectionManager _vpnConnectionManager;
    private readonly PauseVpnPauseDurationAnalytics _pauseVpnAnalytics;
    private readonly VpnService _vpnService;
    /// <summary>
    /// Sent with the disconnect calls and, after the mapping in the constructor comment, with quick
    /// connect.
    /// </summary>
    private readonly ConnectionChangeIntent _analyticsLabel;
    private readonly IPauseVpnSettings _pauseVpnSettingsStorage;
    private readonly ITimeProvider _timeProvider;
    private readonly SettingsStorage _settingsStorage;
    private readonly IDialogNotifier _dialogNotifier;
    private readonly AppOptions _appOptions;
    private VpnState _vpnState;
    /// <summary>
    /// Changed only by PauseVpnState messages, unlike VpnState, which OnViewAttached also seeds.
    /// </summary>
    private PauseStates _pauseVpnState;
    
    public ConnectButtonViewModel(
        IVpnConnectionManager vpnConnectionManager,
        PauseVpnPauseDurationAnalytics pauseVpnAnalytics,
        IEventAggregator eventAggregator, IAnalyticsController analyticsController,
        VpnService vpnService, 
        Calvelix.Dialogs.ILegacyDialogManager dialogManager, 
        IPauseVpnSettings pauseVpnSettingsStorage, 
        ITimeProvider timeProvider, 
        SettingsStorage settingsStorage, 
        AppOptions appOptions,
        IDialogNotifier dialogNotifier,
        ConnectionChangeIntent analyticsLabel = ConnectionChangeIntent.Home)
        : base(eventAggregator, analyticsController)
    {
        _vpnConnectionManager = vpnConnectionManager;
        _pauseVpnAnalytics = pauseVpnAnalytics;
        _vpnService = vpnService;
        _dialogManager = dialogManager;
        // Home is the default intent and is mapped to QuickConnect on quick connect, so a
        // caller may pass any other intent for connect analytics.
        _analyticsLabel = analyticsLabel;
        _pauseVpnSettingsStorage = pauseVpnSettingsStorage;
        _timeProvider = timeProvider;
        _settingsStorage = settingsStorage;
        _appOptions = appOptions;
        _dialogNotifier = dialogNotifier;
    }

    public VpnState VpnState
    {
        get => _vpnState;
        set => Set(ref _vpnState, value);
    }

    public PauseStates PauseVpnState
    {
        get => _pauseVpnState;
        set => Set(ref _pauseVpnState, value);
    }


    public Task HandleAsync(PauseVpnState message, CancellationToken cancellationToken)
    {
        PauseVpnState = message.State;
        return Task.CompletedTask;
    }


    public Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
    {
        VpnState = message.State;
        return Task.CompletedTask;
    }

    public async Task ConnectButtonClick()
    {
        // Pattern cases are tried in order, so both guarded Paused cases must stay above the plain
        // Disconnected and Connected cases or a pause would never be cancelled.
        switch (VpnState)
        {
            // A pause counts only while Paused; otherwise Disconnected falls through to quick connect.
            case VpnState.Disconnected when PauseVpnState == PauseStates.Paused:
            case VpnState.Connected when PauseVpnState == PauseStates.Paused:
                await _vpnConnectionManager.CancelPauseAsync(false);
                _pauseVpnAnalytics.TriggerDisconnectEvent();
                break;
            
            case VpnState.Disconnected:
                await _vpnService.QuickConnect(_analyticsLabel == ConnectionChangeIntent.Home ? ConnectionChangeIntent.QuickConnect : _analyticsLabel);
                break;
            
            case VpnState.Connected:
                // The date is read before the helper runs; the helper treats DateTime.MinValue as
                // no stored date.
                var date = await _pauseVpnSettingsStorage.GetPauseOnDisconnectShowDate();
                // True means the dialog is skipped and the click disconnects. False shows the
                // dialog instead and leaves the connection up for this click.
                if (await IsPauseOnDisconnectShown(date))
                {
                    await _vpnConnectionManager.Disconnect(_analyticsLabel);
                }
                else
                {
                    AppSingleInstance.FireBringToFront();
                    await _dialogManager.LegacyShowPauseVpnSchedule();
                    // Saving the flag after the dialog closes makes every later click take the
                    // direct-disconnect branch through the helper's first check.
                    await _pauseVpnSettingsStorage.SaveIsPauseOnDisconnectShown(true);
                    AnalyticsController.TriggerDialogEvent("VpnPauseAfterDisconnecting").Forget();
                }
                break;
            
            // States not matched by any case leave the click without effect.
            case VpnState.Connecting or VpnState.Reconnecting:
                OpenApp();
                await _dialogNotifier.Show(
                    productType: ProductType.General,
                    new DialogModel
                    {
                        Type = DialogIconType.Warning,
                        MainText = Texts.Disconnect_ModalTitle_Text,
                        Description = Texts.Disconnect_ModalDescription_Text,
                        PrimaryAction = (Texts.Disconnect_ModalMainButton_Text, () => { }),
                        SecondaryAction = (Texts.Disconnect_ModalSecondaryButton_Text, async () => {await _vpnConnectionManager.Disconnect(_analyticsLabel);}),
                        Analytics = new AnalyticsDetails { Label = "VpnAlreadyConnecting" },
                        DialogContext = new OnboardingDialogContext()
                    }
                );
                break;
        }
    }



    protected override void OnViewAttached(object view, object context)
    {
        // Only VpnState is seeded here; PauseVpnState keeps its last value until a message
        // arrives.
        VpnState = _vpnConnectionManager.VpnState;
    }
    
    private void OpenApp()
    {
        AnalyticsController.TriggerEvent("ConnectButton", "OpenApp").Forget();
        AppSingleInstance.FireBringToFront();
    }

    /// <summary>
    /// Returns true, meaning the dialog is skipped, when the shown flag or auto-connect is set.
    /// With a stored date it returns true only before that date: a date of 10:00 gives true at
    /// 09:00 and false at 11:00. With no date, it stores now plus the configured interval and
    /// returns true, so the first connected click disconnects without the dialog.
    /// </summary>
    private async Task<bool> IsPauseOnDisconnectShown(DateTime pauseDisconnectShowTime)
    {
        if(await _pauseVpnSettingsStorage.GetIsPauseOnDisconnectShown() 
           || await _settingsStorage.GetAutoConnectEnabled())
            return true;

        if (pauseDisconnectShowTime != DateTime.MinValue)
            return _timeProvider.NowUtc() < pauseDisconnectShowTime;
        
        await _pauseVpnSettingsStorage.SavePauseOnDisconnectShowDate(_timeProvider.NowUtc().Add(_appOptions.PauseVpnDialogOnDisconnectInterval));
        return true;
    }
}
