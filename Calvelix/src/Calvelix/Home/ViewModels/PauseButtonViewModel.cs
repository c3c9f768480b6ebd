/*
 * Drives the pause/resume button on the home screen. It caches the VPN state and the pause state,
 * which come from aggregator messages and are seeded from the connection manager when the view
 * attaches. Every change in either state recomputes IsVisible. A click opens the pause dialog or
 * resumes the VPN, depending on the current pause state.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Application.Initialization;
using Calvelix.Dialogs;
using Calvelix.Dialogs.PauseVpn;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.ServiceContracts.PauseVpn;

namespace Calvelix.Home.ViewModels;

public class PauseButtonViewModel :
    AppScreen,
    IHandle<VpnStateChanged>,
    IHandle<PauseVpnState>
{
    private readonly ILegacyDialogManager _dialogManager;
    private readonly IVpnConnectionManager _vpnConnectionManager;
    private bool _isVisible;
    private PauseStates _pauseVpnState;
    /// <summary>
    /// Local copy of the VPN state, updated only by VpnStateChanged and OnViewAttached, not read
    /// live from the manager.
    /// </summary>
    private VpnState _vpnState;

    public PauseButtonViewModel(
        IVpnConnectionManager vpnConnectionManager,
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        ILegacyDialogManager dialogManager)
        : base(eventAggregator, analyticsController)
    {
        _vpnConnectionManager = vpnConnectionManager;
        _dialogManager = dialogManager;
    }

    public bool IsVisible
    {
        get => _isVisible;
        set => Set(ref _isVisible, value);
    }

    public PauseStates PauseVpnState
    {
        get => _pauseVpnState;
        set => Set(ref _pauseVpnState, value);
    }

    public Task HandleAsync(PauseVpnState args, CancellationToken cancellationToken)
    {
        PauseVpnState = args.State;
        SetVisibility();
        return Task.CompletedTask;
    }

    public Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
    {
        _vpnState = message.State;
        SetVisibility();
        return Task.CompletedTask;
    }

    public async Task PauseButtonClick()
    {
        switch (PauseVpnState)
        {
            // Not paused yet: the app window is brought to the front before the pause dialog is
            // shown.
            case PauseStates.Disabled:
                AppSingleInstance.FireBringToFront();
                await _dialogManager.Show<PauseVpnDialogViewModel>();
                break;
            case PauseStates.Pausing:
            // Pausing or already paused, so a click turns pause off; any other pause state leaves
            // the click with no effect.
            case PauseStates.Paused:
                await _vpnConnectionManager.DisablePauseAsync();
                break;
        }
    }

    protected override void OnViewAttached(object view, object context)
    {
        // Seeds both cached states, since messages sent before the view attached were never
        // received here.
        PauseVpnState = _vpnConnectionManager.PauseVpnState;
        _vpnState = _vpnConnectionManager.VpnState;

        SetVisibility();
    }

    private void SetVisibility()
      => IsVisible = _vpnState == VpnState.Connected
                     || _vpnState.IsDisconnectedOrDisconnecting()
                     && PauseVpnState is PauseStates.Pausing or PauseStates.Paused;
}
