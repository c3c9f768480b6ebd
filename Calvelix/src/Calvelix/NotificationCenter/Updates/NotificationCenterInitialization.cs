/*
 * Sends the log-in, app-start and connected notification-center events at most once per login, and
 * records in the repository which ones were sent. A flag is saved only after every tracking call
 * it guards returns true, so a failed call is retried on the next login or connection event.
 * Logging out clears both flags.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Authentication.Events;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Infrastructure.NotificationCenter.InAppEvents;
using Calvelix.Infrastructure.NotificationCenter.Repository;

namespace Calvelix.NotificationCenter.Updates;

public class NotificationCenterInitialization : IHandle<UserLoggedIn>, IHandle<UserLoggedOut>, IHandle<VpnStateChanged>
{
    private readonly INotificationCenterEvents _events;
    private readonly INotificationCenterRepository _repository;

    public NotificationCenterInitialization(INotificationCenterEvents events, INotificationCenterRepository repository)
    {
        _events = events;
        _repository = repository;
    }

    public async Task HandleAsync(UserLoggedIn message, CancellationToken cancellationToken)
    {
        if (await _repository.GetIsLoggedInEventSent()) return;
        // If TrackLogIn succeeds but TrackAppStart fails, the flag stays false and both are
        // tracked again next time.
        if (!await _events.TrackLogIn()) return;
        if (!await _events.TrackAppStart()) return;
        await _repository.SaveIsLoggedInEventSent(true);
    }

    public async Task HandleAsync(UserLoggedOut message, CancellationToken cancellationToken)
    {
        await _repository.SaveIsLoggedInEventSent(false);
        await _repository.SaveIsConnectedEventSent(false);
    }

    public async Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
    {
        // Only the Connected state counts; all other transitions are ignored.
        if (message.State != VpnState.Connected) return;
        if (await _repository.GetIsConnectedEventSent()) return;
        if (!await _events.TrackConnected()) return;
        await _repository.SaveIsConnectedEventSent(true);
    }
}
