/*
 * Controls a connection rating prompt and a short thank-you message that follows it. Requests from
 * the event aggregator show or hide the prompt, optionally with an automatic hide after a given
 * duration. A downvote hides the prompt and opens the connectivity feedback dialog. An upvote
 * hides it, shows the thank-you message for a configured timeout and sends a report for the most
 * recent location. Both delayed hides run through the one injected scheduler, and every close
 * calls Stop on that scheduler.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;

using Calvelix.Application;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Application;
using Calvelix.Domain.Feedback;
using Calvelix.Domain.VPN;
using Calvelix.Dialogs;
using Calvelix.Utilities;
using Calvelix.Utilities.Scheduling;
using Calvelix.Vpn.Connection.Messages;

namespace Calvelix.HomeTips.ViewModels;

public class ConnectionRatingViewModel :
    AppScreen,
    IHandle<DisplayConnectionRatingRequested>,
    IHandle<HideConnectionRatingRequested>
{
    private readonly ConnectionRatingOptions _options;
    private readonly IConnectionRating _connectionRating;
    private readonly IVpnConnectionManager _vpnConnectionManager;
    private readonly ILegacyDialogManager _dialogManager;
    private readonly IScheduler _scheduler;

    private bool _isRatingVisible;
    private bool _isPositiveRatingMessageVisible;

    public ConnectionRatingViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IConnectionRating connectionRating,
        IVpnConnectionManager vpnConnectionManager,
        ILegacyDialogManager dialogManager,
        IScheduler scheduler,
        ConnectionRatingOptions options) : base(eventAggregator, analyticsController)
    {
        _connectionRating = connectionRating;
        _vpnConnectionManager = vpnConnectionManager;
        _dialogManager = dialogManager;
        _scheduler = scheduler;
        _options = options;

        DownvoteSpeedCommand = new AsyncRelayCommand(DownvoteSpeed);
        UpvoteSpeedCommand = new AsyncRelayCommand(UpvoteSpeed);
    }

    public bool IsRatingVisible
    {
        get => _isRatingVisible;
        set => Set(ref _isRatingVisible, value);
    }

    public bool IsPositiveRatingMessageVisible
    {
        get => _isPositiveRatingMessageVisible;
        set => Set(ref _isPositiveRatingMessageVisible, value);
    }

    public IAsyncRelayCommand DownvoteSpeedCommand { get; }

    public IAsyncRelayCommand UpvoteSpeedCommand { get; }

    public Task HandleAsync(DisplayConnectionRatingRequested message, CancellationToken cancellationToken)
    {
        ShowRating();
        // A missing, zero or negative duration schedules nothing, so the prompt stays until a hide
        // request or a vote.
        if (message.DisplayDuration is { } displayDuration && displayDuration > TimeSpan.Zero)
        {
            CloseRatingAfter(displayDuration);
        }
        return Task.CompletedTask;
    }

    public Task HandleAsync(HideConnectionRatingRequested message, CancellationToken cancellationToken)
    {
        CloseRating();
        return Task.CompletedTask;
    }

    private async Task DownvoteSpeed()
    {
        CloseRating();
        await _dialogManager.LegacyShowConnectivityFeedback();
    }

    private async Task UpvoteSpeed()
    {
        // CloseRating must run before the message is shown, because it clears the message flag and
        // stops the scheduler; in the other order it would clear the message just set.
        CloseRating();
        DisplayPositiveRatingMessage();
        // MostRecentLocation is read when the report is sent, and the upvote path passes true with
        // its connection name.
        await _connectionRating.SendReport(true, _vpnConnectionManager.MostRecentLocation.ConnectionName);
    }

    private void DisplayPositiveRatingMessage ()
    {
        IsPositiveRatingMessageVisible = true;

        _scheduler.ExecuteAfter(_options.ResponseDisplayTimeout, () =>
        {
            IsPositiveRatingMessageVisible = false;
            return Task.CompletedTask;
        });
    }

    private void ShowRating()
    {
        IsRatingVisible = true;
    }

    private void CloseRatingAfter(TimeSpan time)
    {
        _scheduler.ExecuteAfter(time, () =>
        {
            CloseRating();
            return Task.CompletedTask;
        });
    }

    /// <summary>
    /// Used alike by votes, hide requests and the scheduled auto-close.
    /// </summary>
    private void CloseRating()
    {
        IsRatingVisible = false;
        IsPositiveRatingMessageVisible = false;
        _scheduler.Stop();
    }
}
