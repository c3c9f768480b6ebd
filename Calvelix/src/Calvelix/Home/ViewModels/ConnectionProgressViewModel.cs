/*
 * Tracks how far a VPN connection attempt has got and exposes that progress to the view. Four
 * aggregator messages drive two bindable values: the attempt-counter text and the connection
 * percentage. The current VPN state is read live from the connection manager. Attempt messages
 * fill the text, percentage messages move the bar, and session-start or terminal state messages
 * clear them.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Application.Languages;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;

namespace Calvelix.Home.ViewModels;

public class ConnectionProgressViewModel :
    AppScreen,
    IHandle<VpnStateChanged>,
    IHandle<VpnStatePercentageChanged>,
    IHandle<VpnConnectionAttemptStarted>,
    IHandle<VpnSessionStarting>
{
    private readonly IVpnConnectionManager _vpnConnectionManager;
    /// <summary>
    /// One translation object is kept for the whole lifetime; each attempt rewrites its arguments
    /// in place instead of creating a new translation.
    /// </summary>
    private readonly ITranslation _connectionAttemptsTextWithValues;
    private ITranslation _connectionAttemptsText;
    private int _connectionProgress;

    public ConnectionProgressViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IVpnConnectionManager vpnConnectionManager)
        : base(eventAggregator, analyticsController)
    {
        _vpnConnectionManager = vpnConnectionManager;
        _connectionAttemptsTextWithValues = GetTranslation("ConnectionAttemptsText");
        // Starts empty so nothing is shown until the first attempt message arrives.
        _connectionAttemptsText = Translation.Empty;
    }

    public ITranslation ConnectionAttemptsText
    {
        get => _connectionAttemptsText;
        private set => Set(ref _connectionAttemptsText, value);
    }

    public int ConnectionProgress
    {
        get => _connectionProgress;
        private set => Set(ref _connectionProgress, value);
    }

    /// <summary>
    /// Not cached: every read asks the manager, so the view only refreshes when a change
    /// notification for this name is raised.
    /// </summary>
    public VpnState VpnState => _vpnConnectionManager.VpnState;

    public Task HandleAsync(VpnConnectionAttemptStarted message, CancellationToken cancellationToken)
    {
        RefreshConnectionAttemptsText(message.AttemptNr, message.TotalAttemptCount);
        return Task.CompletedTask;
    }

    public Task HandleAsync(VpnSessionStarting message, CancellationToken cancellationToken)
    {
        // A new session clears the counter and the bar, so values from a previous session are
        // never shown.
        ConnectionAttemptsText = Translation.Empty;
        ConnectionProgress = 0;
        return Task.CompletedTask;
    }

    public Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
    {
        // VpnState has no backing field, so this notification is the only thing that makes the
        // binding re-read the manager's value.
        NotifyOfPropertyChange(nameof(VpnState));

        // Connected and Disconnected end an attempt, so the bar drops to 0 instead of staying at
        // the last percentage, for example 80.
        if (message.State is VpnState.Connected or VpnState.Disconnected)
        {
            ConnectionProgress = 0;
        }

        return Task.CompletedTask;
    }

    public Task HandleAsync(VpnStatePercentageChanged message, CancellationToken cancellationToken)
    {
        ConnectionProgress = message.Percentage;
        return Task.CompletedTask;
    }

    private void RefreshConnectionAttemptsText(int attemptNr, int totalAttemptCount)
    {
        // For attempt 2 of 3, the arguments 2 and 3 are written into the shared translation, which
        // is then assigned to the bound property.
        _connectionAttemptsTextWithValues.TranslateWithArgs(attemptNr, totalAttemptCount);
        ConnectionAttemptsText = _connectionAttemptsTextWithValues;
    }
}
