/*
 * Contract for connecting and disconnecting the VPN using domain types. Connect takes a protocol,
 * a domain Location and a recovery flag, while ConnectManually takes a ManualLocation. Each call
 * carries a connection id, a reason and an intent. The two connect calls return a Result, while
 * Disconnect returns a plain Task. All three accept an optional cancellation token that defaults
 * to none.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using FluentResults;
using Calvelix.Domain.Analytics.EventsParameters.VpnEvents;
using Calvelix.Domain.Locations;
using Calvelix.Domain.VPN;

namespace Calvelix.Infrastructure.Features.VpnConnection.Adapters;

public interface IVpnConnectionAdapter
{
    Task<Result> Connect(
        Guid connectionId,
        VpnProtocol protocol,
        Location location,
        ConnectionReason connectionReason,
        ConnectionChangeIntent connectionChangeIntent,
        bool isRecovery,
        CancellationToken token = default
    );
    Task<Result> ConnectManually(
        Guid connectionId,
        ManualLocation location,
        ConnectionReason connectionReason,
        ConnectionChangeIntent connectionChangeIntent,
        CancellationToken token = default
    );
    Task Disconnect(ConnectionReason connectionReason, ConnectionChangeIntent connectionChangeIntent,CancellationToken token = default);
}
