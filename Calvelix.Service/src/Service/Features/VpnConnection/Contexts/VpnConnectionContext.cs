/*
 * Holds the state of a single VPN connection: its identifiers, the requested protocol, a
 * cancellation token, performance transactions, reason and intent, and per-protocol attempt
 * counts. The setters update the mutable parts as the connection proceeds. Resolve forwards to the
 * Autofac lifetime scope passed in at construction. DisposeAsync cancels and disposes both
 * transactions, then the token source, and disposes that scope last, so the context owns the scope
 * and nothing should be resolved through it afterward.
 */
using System.Collections.ObjectModel;
using Autofac;
using Autofac.Core;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.ServiceContracts.VpnConnection.Models;
using Calvelix.Utilities.Extensions;
using Calvelix.Utilities.Windows.Analytics;

namespace Calvelix.Service.Features.VpnConnection.Contexts;

public class VpnConnectionContext : IVpnConnectionContext, IAsyncDisposable
{
    private readonly ILifetimeScope _scope;
    private readonly CancellationTokenSource _connectionTokenSource;
    /// <summary>
    /// Counts attempts per protocol; a protocol has no entry until its first
    /// IncreaseProtocolAttemptCount call.
    /// </summary>
    private readonly Dictionary<VpnProtocol, int> _protocolAttemptCounts = new();

    public VpnConnectionContext(ILifetimeScope scope, Guid connectionId, VpnProtocol requestedProtocol, string connectionName, bool isManualConnection = false)
    {
        _scope = scope;
        _connectionTokenSource = new CancellationTokenSource();

        ConnectionId = connectionId;
        RequestedProtocol = requestedProtocol;
        ConnectionName = connectionName;
        IsManualConnection = isManualConnection;

        ConnectionToken = _connectionTokenSource.Token;

        // Both transactions start as EmptyTransaction.Value so that DisposeAsync can cancel and
        // dispose them even if no setter was ever called.
        ConnectionTransaction = EmptyTransaction.Value;
        DisconnectionTransaction = EmptyTransaction.Value;
    }

    /// <summary>
    /// Each access builds a new read-only wrapper over the live dictionary rather than a copy, so
    /// later increments show through an earlier wrapper.
    /// </summary>
    public IReadOnlyDictionary<VpnProtocol, int> ProtocolAttemptCounts => new ReadOnlyDictionary<VpnProtocol, int>(_protocolAttemptCounts);

    public Guid ConnectionId { get; }

    public VpnProtocol RequestedProtocol { get; }

    public string ConnectionName { get; }

    public bool IsManualConnection { get; }

    public CancellationToken ConnectionToken { get; }

    public ConnectionReason ConnectionReason { get; private set; }

    public ConnectionChangeIntent ConnectionChangeIntent { get; private set; }

    public IPerformanceTransaction ConnectionTransaction { get; private set; }

    public IPerformanceTransaction DisconnectionTransaction { get; private set; }

    public bool IsStateChangeExpected { get; private set; }

    public async ValueTask DisposeAsync()
    {
        ConnectionTransaction.Cancel();
        ConnectionTransaction.Dispose();

        DisconnectionTransaction.Cancel();
        DisconnectionTransaction.Dispose();

        _connectionTokenSource.Dispose();

        await _scope.DisposeAsync();
    }

    public void SetConnectionTransaction(IPerformanceTransaction transaction) => ConnectionTransaction = transaction;

    public void SetDisconnectionTransaction(IPerformanceTransaction transaction) => DisconnectionTransaction = transaction;

    public void SetConnectionChangeIntent(ConnectionChangeIntent connectionChangeIntent) => ConnectionChangeIntent = connectionChangeIntent;

    public void SetConnectionReason(ConnectionReason connectionReason) => ConnectionReason = connectionReason;

    /// <summary>
    /// The first call for a protocol adds it with 1 and later calls add one, so three calls for the
    /// same protocol leave a count of 3.
    /// </summary>
    public void IncreaseProtocolAttemptCount(VpnProtocol protocol)
    {
        if (_protocolAttemptCounts.TryAdd(protocol, 1))
        {
            return;
        }

        _protocolAttemptCounts[protocol] += 1;
    }

    public void CancelConnection() => _connectionTokenSource.TryCancel();

    public void SetIsStateChangeExpected(bool isExpected) => IsStateChangeExpected = isExpected;

    public T Resolve<T>() => _scope.Resolve<T>();

    public T Resolve<T>(params Parameter[] parameters) => _scope.Resolve<T>(parameters);
}
