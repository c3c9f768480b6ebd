using FluentResults;
using Calvelix.Service.Features.WebContentBlocker.Models;
using Calvelix.ServiceContracts.VPN.Models;

namespace Calvelix.Service.Features.WebContentBlocker.Services;

public interface IWebContentBlocker
{
    bool IsEnabled { get; }
    /// <summary>
    /// Code is a two-factor code. An empty string is passed when none is supplied.
    /// shouldSyncWithApi controls whether the settings are also sent to the API; start, stop and
    /// restart leave it out, as they change no setting.
    /// </summary>
    Task<Result> Enable(WebContentBlockerSettings settings, bool shouldSyncWithApi = false, string code = "", CancellationToken token = default);
    /// <summary>
    /// These two reconfigure methods take the protocol because the DNS and adapter setup depends on
    /// which tunnel is in use.
    /// </summary>
    Task<Result> ReconfigureForConnectedVpn(WebContentBlockerSettings settings, VpnProtocol protocol, CancellationToken token = default);
    Task<Result> ReconfigureForDisconnectedVpn(WebContentBlockerSettings settings, VpnProtocol protocol, CancellationToken token = default);
    Task<Result> Disable(WebContentBlockerSettings settings, bool shouldSyncWithApi = false, string code = "", CancellationToken token = default);
    Task<Result> Reconfigure(WebContentBlockerSettings settings, bool shouldSyncWithApi, string code = "", CancellationToken token = default);
    /// <summary>
    /// The id names the interface that just came up, so only that adapter needs handling.
    /// </summary>
    Task<Result> ReconfigureForNetworkChanges(Guid activatedNetworkInterfaceId, CancellationToken token = default);
    Task<Result> CleanUp();
    /// <summary>
    /// Separate from CleanUp so shutdown can restore adapters through its own path.
    /// </summary>
    Task<Result> CleanUpOnShutDown();
}
