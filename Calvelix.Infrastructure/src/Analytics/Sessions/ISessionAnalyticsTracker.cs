/*
 * Contract for a session analytics tracker that exposes a session id and reacts asynchronously to
 * VPN state and local network visibility messages.
 */
using Calvelix.Domain.Settings.Events;
using Calvelix.Domain.VPN.Events;
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.Infrastructure.Analytics.Sessions
{
    public interface ISessionAnalyticsTracker
    {
        string SessionId { get; }

        /// <summary>
        /// The message type picks the overload at compile time, and both overloads take a
        /// cancellation token.
        /// </summary>
        Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken);
        Task HandleAsync(LocalNetworkVisibilityChanged message, CancellationToken cancellationToken);
    }
}
