/*
 * Turns domain-level connect and disconnect requests into service-contract requests and sends them
 * through the VPN connection client. Before connecting, it resolves the server address with the
 * location resolver; if that yields nothing, it falls back to the location's host or connection
 * name. Automatic connects also carry the DNS hosts chosen by the clean-web setting, a snapshot of
 * the restricted-mode port flags, and the user's subscription state. Manual connects carry
 * credentials and a location labelled "Manual" instead. Connect results from the client are passed
 * back unchanged, while disconnect returns no result.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using FluentResults;
using NLog;
using Calvelix.Domain.Analytics.EventsParameters.VpnEvents;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Resiliency;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Subscriptions;
using Calvelix.Domain.VPN;
using Calvelix.Infrastructure.Features.VpnConnection.Clients;
using Calvelix.Infrastructure.Features.VpnConnection.Mappers;
using Calvelix.Infrastructure.Networking.CleanWeb;
using Calvelix.Infrastructure.VPN.Resolvers;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.ServiceContracts.VpnConnection.Models;
using ConnectionChangeIntent = Calvelix.Domain.Analytics.EventsParameters.VpnEvents.ConnectionChangeIntent;
using ConnectionReason = Calvelix.Domain.VPN.ConnectionReason;
using RestrictedModeState = Calvelix.ServiceContracts.VpnConnection.Models.RestrictedModeState;
using VpnProtocol = Calvelix.Domain.VPN.VpnProtocol;

namespace Calvelix.Infrastructure.Features.VpnConnection.Adapters;

public class VpnConnectionAdapter : IVpnConnectionAdapter
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    private readonly IVpnConnectionClient _vpnConnectionClient;
    private readonly ILocationResolver _locationResolver;
    private readonly ISettingsStorage _settingsStorage;
    private readonly IRestrictedModeState _restrictedModeState;
    private readonly ISubscriptionManager _subscriptionManager;

    public VpnConnectionAdapter(
        IVpnConnectionClient vpnConnectionClient,
        ILocationResolver locationResolver,
        ISettingsStorage settingsStorage,
        IRestrictedModeState restrictedModeState,
        ISubscriptionManager subscriptionManager)
    {
        _vpnConnectionClient = vpnConnectionClient;
        _locationResolver = locationResolver;
        _settingsStorage = settingsStorage;
        _restrictedModeState = restrictedModeState;
        _subscriptionManager = subscriptionManager;
    }

    public async Task<Result> ConnectManually(Guid connectionId,
        ManualLocation location,
        ConnectionReason connectionReason,
        ConnectionChangeIntent connectionChangeIntent,
        CancellationToken token = default)
    {
        // If the host does not resolve, the host string itself is used. For host H with an empty
        // resolver result, both Host and Location.IpAddress become H.
        var serverEndpoint = await GetServerEndpoint(location);
        var connectRequest = new VpnConnectManuallyRequest
        {
            ConnectionId = connectionId,
            Host = serverEndpoint,
            Port = location.Port,
            Protocol = VpnProtocolMapper.Map(location.Protocol),
            Username = location.Username,
            Password = location.Password,
            Location = new ServiceContracts.VPN.Models.Location
            {
                Code = "Manual",
                Name = "Manual",
                ConnectionName = location.Host,
                IpAddress = serverEndpoint
            },
            ConnectionReason = ConnectionReasonMapper.Map(connectionReason),
            ConnectionChangeIntent = ConnectionChangeIntentMapper.Map(connectionChangeIntent)
        };

        return await _vpnConnectionClient.ConnectManually(connectRequest, token);
    }

    public async Task<Result> Connect(Guid connectionId,
        VpnProtocol protocol,
        Domain.Locations.Location location,
        ConnectionReason connectionReason,
        ConnectionChangeIntent connectionChangeIntent,
        bool isRecovery,
        CancellationToken token = default)
    {
        var connectRequest = await CreateConnectRequest(connectionId, protocol, location, connectionReason, connectionChangeIntent);

        // Recovery and normal connects send the same request. The flag only decides which client
        // method receives it.
        return isRecovery
            ? await _vpnConnectionClient.RecoverConnection(connectRequest, token)
            : await _vpnConnectionClient.Connect(connectRequest, token);
    }

    /// <summary>
    /// Only the reason and intent are sent. Any outcome reported by the client is not returned to
    /// the caller.
    /// </summary>
    public async Task Disconnect(ConnectionReason connectionReason, ConnectionChangeIntent connectionChangeIntent, CancellationToken token = default)
    {
        var request = new VpnDisconnectRequest
        {
            ConnectionReason = ConnectionReasonMapper.Map(connectionReason),
            ConnectionChangeIntent = ConnectionChangeIntentMapper.Map(connectionChangeIntent)
        };

        await _vpnConnectionClient.Disconnect(request, token);
    }

    private async Task<string[]> GetDnsHosts()
    {
        var isEnabled = await _settingsStorage.GetCleanWeb();
        _logger.Info($"Clean web enabled: {isEnabled}");
        // With clean web enabled, each address in CleanWebServers.CleanWebDomains is converted to
        // its string form. With it disabled, the request gets an empty array rather than null.
        var dnsHosts = (isEnabled
                ? CleanWebServers.CleanWebDomains
                : Array.Empty<global::System.Net.IPAddress>())
            .Select(a => a.ToString());

        return dnsHosts.ToArray();
    }

    /// <summary>
    /// Each flag is read at the moment the request is built. AreAllOpenVpnPortAlternativesBlocked
    /// on the source is written to IsAllOpenVpnPortAlternativesBlocked on the contract.
    /// </summary>
    private RestrictedModeState GetRestrictedModeState() => new RestrictedModeState
    {
        IsAllOpenVpnPortAlternativesBlocked = _restrictedModeState.AreAllOpenVpnPortAlternativesBlocked,
        IsOpenVpnTcpPortBlocked = _restrictedModeState.IsOpenVpnTcpPortBlocked,
        IsOpenVpnUdpPortBlocked = _restrictedModeState.IsOpenVpnUdpPortBlocked,
        IsWireGuardPortBlocked = _restrictedModeState.IsWireGuardPortBlocked,
        IsRestricted = _restrictedModeState.IsRestricted
    };

    private async Task<VpnConnectRequest> CreateConnectRequest(Guid connectionId,
        VpnProtocol protocol,
        Domain.Locations.Location location,
        ConnectionReason connectionReason,
        ConnectionChangeIntent connectionChangeIntent)
    {
        // The endpoint is resolved before the user and subscription are read. This endpoint is
        // also the value passed to LocationMapper.ToContract and written to the log.
        var serverEndpoint = await GetServerEndpoint(location);
        var user = await _settingsStorage.GetUser();
        // If no user is stored, the request is still sent, with an empty UserId rather than null.
        var userId = user.HasValue ? user.Value.Id : string.Empty;
        var isSubscriptionValid = await _subscriptionManager.IsSubscriptionValid(false);

        _logger.Info($"Connection address: '{serverEndpoint}'");
        return new VpnConnectRequest
        {
            ConnectionId = connectionId,
            Location = LocationMapper.ToContract(location, serverEndpoint),
            Protocol = VpnProtocolMapper.Map(protocol),
            DnsHosts = await GetDnsHosts(),
            RestrictedModeState = GetRestrictedModeState(),
            SubscriptionState = new SubscriptionState()
            {
                UserId = userId,
                IsSubscriptionValid = isSubscriptionValid
            },
            ConnectionReason = ConnectionReasonMapper.Map(connectionReason),
            ConnectionChangeIntent = ConnectionChangeIntentMapper.Map(connectionChangeIntent)
        };
    }

    /// <summary>
    /// This is the manual overload. It returns the resolved address, or location.Host when the
    /// resolver returns null or an empty string.
    /// </summary>
    private async Task<string> GetServerEndpoint(ManualLocation location)
    {
        var address = await _locationResolver.Resolve(location);

        return string.IsNullOrEmpty(address)
            ? location.Host
            : address;
    }

    private async Task<string> GetServerEndpoint(Domain.Locations.Location location)
    {
        _logger.Info($"Resolving location ip");
        var address = await _locationResolver.Resolve(location);

        // Null and empty are both treated as unresolved. In that case the connection name is used
        // as the endpoint and sent to the service as the location's address.
        if (string.IsNullOrEmpty(address))
        {
            _logger.Info($"Returning location connection name");
            return location.ConnectionName;
        }

        _logger.Info($"Returning resovled location ip address");
        return address;
    }
}
