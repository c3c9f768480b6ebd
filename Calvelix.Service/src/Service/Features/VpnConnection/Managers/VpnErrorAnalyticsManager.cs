/*
 * Builds an analytics event for each failed connection attempt, adding the network checks reported
 * earlier for the same connection and the current kill switch mode. Check results are buffered by
 * connection id as they arrive. A failed attempt removes and consumes that connection's buffer,
 * and a finished connection discards it, so each buffer is read at most once. An attempt whose id
 * has no buffered checks reports "None".
 */
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Calvelix.Messaging;
using Calvelix.Service.Features.KillSwitch;
using Calvelix.Service.Features.VpnConnection.Events;
using Calvelix.Service.Features.VpnConnection.Exceptions;
using Calvelix.Utilities.Windows.Analytics;

namespace Calvelix.Service.Features.VpnConnection.Managers;

public class VpnErrorAnalyticsManager
    : IHandle<VpnConnectionAttemptFailed>,
      IHandle<ConnectionNetworkCheckFinished>,
      IHandle<VpnConnectionFinished>
{
    private readonly IAnalyticsLogger _analyticsLogger;
    private readonly IKillSwitch _killSwitch;
    /// <summary>
    /// Keyed by connection id. Each value is an array that is replaced, not changed in place, on
    /// every new check, and it keeps arrival order.
    /// </summary>
    private readonly ConcurrentDictionary<Guid, ConnectionNetworkCheckFinished[]> _connectionNetworkChecks;

    public VpnErrorAnalyticsManager(IAnalyticsLogger analyticsLogger, IEventAggregator eventAggregator, IKillSwitch killSwitch)
    {
        _analyticsLogger = analyticsLogger;
        _killSwitch = killSwitch;
        _connectionNetworkChecks = new ConcurrentDictionary<Guid, ConnectionNetworkCheckFinished[]>();

        eventAggregator.Subscribe(this, true);
    }

    public Task HandleAsync(ConnectionNetworkCheckFinished message, CancellationToken cancellationToken)
    {
        // ConcurrentDictionary may run these delegates more than once under contention. That does
        // no harm here, because they only build new arrays. For example, checks A then B for one
        // id leave [A, B].
        _connectionNetworkChecks.AddOrUpdate(message.ConnectionId,
            _ => new[] { message },
            (_, previous) => previous.Append(message).ToArray());

        return Task.CompletedTask;
    }

    public async Task HandleAsync(VpnConnectionAttemptFailed message, CancellationToken cancellationToken)
    {
        // This removes the buffer instead of only reading it, so a later attempt on the same
        // connection reports only the checks that arrived after this one.
        var connectionNetworkChecks = RemoveConnectionNetworkChecks(message.ConnectionId);
        var formattedConnectionPings = FormatConnectionPingsResult(connectionNetworkChecks);
        var errorMessage = GetErrorMessage(message.Exception, message.ErrorMessage);
        // Queried when the failure is handled, so it reflects the kill switch settings at that
        // moment, not those when the attempt started.
        var killSwitchStatus = await GetEnabledKillSwitchType();

        _analyticsLogger.Event("Vpn_Connection_AttemptFailed", new PropertyDictionary
        {
            { "Protocol", message.Protocol.ToString() },
            { "Message", errorMessage },
            { "Code", message.ErrorCode.ToString(CultureInfo.InvariantCulture) },
            { "Location", message.Location.ConnectionName },
            { "AttemptNumber", message.AttemptNumber.ToString(CultureInfo.InvariantCulture) },
            { "IsLastAttempt", message.IsLastAttempt.ToString() },
            { "NetworkChecksResult", formattedConnectionPings },
            { "KillSwitchStatus", killSwitchStatus.ToString() },
        });
    }

    public Task HandleAsync(VpnConnectionFinished message, CancellationToken cancellationToken)
    {
        // Drops the buffered checks so that ids from completed connections do not build up in the
        // dictionary.
        RemoveConnectionNetworkChecks(message.ConnectionId);

        return Task.CompletedTask;
    }

    private async Task<KillSwitchStatus> GetEnabledKillSwitchType()
    {
        var killSwitchEnabled = await _killSwitch.IsKillSwitchEnabled();
        if (!killSwitchEnabled)
        {
            return KillSwitchStatus.Disabled;
        }

        // Consulted only when the kill switch is on. If strict mode is enabled, Strict is
        // reported; otherwise Soft.
        var strictKillSwitchEnabled = await _killSwitch.IsStrictKillSwitchEnabled();
        return strictKillSwitchEnabled ? KillSwitchStatus.Strict : KillSwitchStatus.Soft;
    }

    private ConnectionNetworkCheckFinished[] RemoveConnectionNetworkChecks(Guid connectionId)
    {
        // A missing id yields an empty array, which the formatting step turns into "None".
        if (!_connectionNetworkChecks.TryRemove(connectionId, out var connectionNetworkChecks))
        {
            return [];
        }

        return connectionNetworkChecks;
    }

    private static string FormatConnectionPingsResult(ConnectionNetworkCheckFinished[] connectionPings)
    {
        // Each check becomes Stage:IsSuccess, and the checks are joined with commas. For example,
        // stage X succeeding and then stage Y failing gives "X:True,Y:False".
        var formattedPings = connectionPings.Select(req => $"{req.Stage}:{req.IsSuccess}");
        var formatted = string.Join(",", formattedPings);
        if (string.IsNullOrEmpty(formatted))
        {
            return "None";
        }

        return formatted;
    }

    private static string GetErrorMessage(Exception? e, string vpnErrorMessage)
    {
        // Only the message of this exception type is logged. Any other exception, or none at all,
        // falls back to the message carried by the event.
        return e is VpnConnectionException ? e.Message : vpnErrorMessage;
    }

    private enum KillSwitchStatus
    {
        Disabled,
        Soft,
        Strict,
    }
}
