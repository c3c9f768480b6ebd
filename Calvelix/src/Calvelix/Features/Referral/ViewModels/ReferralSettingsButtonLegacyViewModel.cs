/*
 * Legacy settings referral button that is visible only while the network is available. It seeds
 * visibility from the observer when the screen opens, then follows NetworkAvailabilityChanged
 * messages. A click queries referral info afresh and opens the legacy referral screen when
 * referring is allowed, otherwise the shared unavailable dialog.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using MediatR;
using Calvelix.Application;
using Calvelix.Application.Languages;
using Calvelix.Common.Notifications.Notifiers;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Network;
using Calvelix.Domain.Network.Events;
using Calvelix.Features.Referral.Analytics.Controllers;
using Calvelix.Features.Referral.Queries;

namespace Calvelix.Features.Referral.ViewModels;

public class ReferralSettingsButtonLegacyViewModel : ReferralSettingsButtonBaseViewModel, IHandle<NetworkAvailabilityChanged>
{
    private readonly INetworkObserver _networkObserver;
    private readonly IAppNavigator _appNavigator;
    private readonly IMediator _mediator;

    public ReferralSettingsButtonLegacyViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        INetworkObserver networkObserver,
        IUserNotifier userNotifier,
        IAppNavigator appNavigator,
        IMediator mediator,
        IReferralAnalyticsController referralAnalyticsController)
        : base(eventAggregator, analyticsController, userNotifier, referralAnalyticsController)
    {
        _networkObserver = networkObserver;
        _appNavigator = appNavigator;
        _mediator = mediator;
    }

    public Task HandleAsync(NetworkAvailabilityChanged message, CancellationToken cancellationToken)
    {
        // Visibility mirrors the message flag directly.
        IsVisible.Value = message.IsAvailable;
        return Task.CompletedTask;
    }

    protected override async Task ShowReferralSettings()
    {
        // Queried on every click rather than cached, so the decision uses the latest result.
        var referralInfo = await _mediator.Send(new ReferralInfoQuery());
        if (referralInfo?.IsAllowedToRefer == true)
        {
            // No context is passed; the opened screen loads its own link on activation.
            await _appNavigator.OpenScreen<LegacyReferralViewModel>();
        }
        else
        {
            await ShowNotAllowedToReferDialog();
        }
    }

    internal override Task ScreenOpened()
    {
        // Reads the current state once, because HandleAsync only runs when a message arrives.
        IsVisible.Value = _networkObserver.IsNetworkAvailable;
        return Task.CompletedTask;
    }
}
