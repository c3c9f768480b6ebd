/*
 * Re-fetches the beta testing status through the status provider on two aggregator events: each
 * sync interval tick and each user login. Both handlers do the same thing and await the refresh,
 * so a failing refresh surfaces in the handler.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Authentication.Events;
using Calvelix.Features.PublicBetaTesting.Providers;
using Calvelix.Features.PublicBetaTesting.Events;

namespace Calvelix.Features.PublicBetaTesting.Managers;

public class BetaTestingSynchronizationManager : IHandle<BetaTestingSyncIntervalPassed>, IHandle<UserLoggedIn>
{
    private readonly IBetaTestingStatusProvider _betaTestingStatusProvider;

    public BetaTestingSynchronizationManager(IBetaTestingStatusProvider betaTestingStatusProvider)
    {
        _betaTestingStatusProvider = betaTestingStatusProvider;
    }

    public async Task HandleAsync(BetaTestingSyncIntervalPassed message, CancellationToken cancellationToken)
    {
        await _betaTestingStatusProvider.RefreshBetaTestingStatus();
    }

    public async Task HandleAsync(UserLoggedIn message, CancellationToken cancellationToken)
    {
        // Refreshing here picks up the newly signed-in account's status without waiting for the
        // next interval.
        await _betaTestingStatusProvider.RefreshBetaTestingStatus();
    }
}
