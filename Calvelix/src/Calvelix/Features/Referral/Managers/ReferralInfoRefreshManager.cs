/*
 * Turns referral sync ticks and user logins, received as Caliburn.Micro event-aggregator messages,
 * into RefreshReferralInfoCommand requests sent through MediatR. Both handlers share one path that
 * sends the command without awaiting it, so the event handler returns at once.
 */
using JetBrains.Annotations;
using MediatR;
using System.Threading;
using System.Threading.Tasks;
using Calvelix.Domain.Authentication.Events;
using Calvelix.Features.Referral.Commands;
using Calvelix.Features.Referral.Events;
using Calvelix.Utilities;
using Caliburn.Micro;

namespace Calvelix.Features.Referral.Managers;

[UsedImplicitly]
public class ReferralInfoRefreshManager :
    IHandle<ReferralSyncIntervalPassed>,
    IHandle<UserLoggedIn>
{
    private readonly IMediator _mediator;

    public ReferralInfoRefreshManager(IMediator mediator)
    {
        _mediator = mediator;
    }

    public Task HandleAsync(ReferralSyncIntervalPassed message, CancellationToken cancellationToken)
    {
        return RefreshReferralInfo();
    }

    public Task HandleAsync(UserLoggedIn message, CancellationToken cancellationToken)
    {
        return RefreshReferralInfo();
    }

    private Task RefreshReferralInfo()
    {
        // Not awaited: the publisher does not wait for the API calls and store writes behind the
        // command.
        _mediator.Send(new RefreshReferralInfoCommand()).Forget();
        return Task.CompletedTask;
    }
}
