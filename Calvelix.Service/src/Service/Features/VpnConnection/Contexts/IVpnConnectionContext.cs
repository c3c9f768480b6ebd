/*
 * Declares the state of one connection: a fixed id, requested protocol, name, manual flag and
 * cancel token; a reason, an intent and an expected-change flag that have setters; per-protocol
 * attempt counts; and two nullable tracing transactions. It is async-disposable.
 */
using Calvelix.ServiceContracts.VpnConnection.Models;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.Utilities.Windows.Analytics;

namespace Calvelix.Service.Features.VpnConnection.Contexts
{
    public interface IVpnConnectionContext : IAsyncDisposable
    {
        Guid ConnectionId { get; }

        VpnProtocol RequestedProtocol { get; }

        string ConnectionName { get; }

        bool IsManualConnection { get; }

        CancellationToken ConnectionToken { get; }

        ConnectionReason ConnectionReason { get; }

        ConnectionChangeIntent ConnectionChangeIntent { get; }

        /// <summary>
        /// A read-only view; IncreaseProtocolAttemptCount is the only mutator declared, so through
        /// this interface counts can only go up.
        /// </summary>
        IReadOnlyDictionary<VpnProtocol, int> ProtocolAttemptCounts { get; }

        /// <summary>
        /// Nullable, so readers must handle null; SetConnectionTransaction is the declared way to
        /// fill it.
        /// </summary>
        IPerformanceTransaction? ConnectionTransaction { get; }

        IPerformanceTransaction? DisconnectionTransaction { get; }

        bool IsStateChangeExpected { get; }

        void SetConnectionTransaction(IPerformanceTransaction tracer);

        void SetDisconnectionTransaction(IPerformanceTransaction tracer);

        void SetConnectionChangeIntent(ConnectionChangeIntent connectionChangeIntent);

        void SetConnectionReason(ConnectionReason connectionReason);

        void IncreaseProtocolAttemptCount(VpnProtocol protocol);

        void CancelConnection();

        void SetIsStateChangeExpected(bool isExpected);
    }
}
