using System.Text.Json;
using Calvelix.Communication.Internal.Client.SignalR.HubProxies;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Resiliency;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Subscriptions;
using Calvelix.Domain.VPN;
using Calvelix.Infrastructure.ApplicationCommunication;
using Calvelix.Infrastructure.ApplicationCommunication.Clients;
using Calvelix.Infrastructure.Features.VpnConnection.Adapters;
using Calvelix.Infrastructure.Features.VpnConnection.Clients;
using Calvelix.Infrastructure.VPN;
using Calvelix.Infrastructure.VPN.Resolvers;
using Calvelix.ServiceContracts.Common;
using Calvelix.ServiceContracts.PauseVpn;
using Calvelix.ServiceContracts.VpnConnection.Events;
using Calvelix.ServiceContracts.VpnConnection.Hubs;
using Calvelix.ServiceContracts.VpnConnection.Models;
using Calvelix.ServiceContracts.VpnMessageBridge;
using Calvelix.ServiceContracts.VpnMessageBridge.Events;
using NSubstitute;
using Contract = Calvelix.ServiceContracts.VPN.Models;

namespace Calvelix.Infrastructure.Tests;

/// <summary>
/// The WireGuard and OpenVPN connections of the composite connection, joined as the app joins
/// them: the adapter and client over the VPN connection hub, the message bridge over its hub.
/// </summary>
public class VpnConnectionHubClientTests
{
    private readonly RecordingHubProxy _vpnConnectionHub = new();
    private readonly RecordingHubProxy _messageBridgeHub = new();
    private readonly WireguardConnectionHubClient _wireguard;
    private readonly OpenVpnConnectionHubClient _openVpn;

    public VpnConnectionHubClientTests()
    {
        // The message bridge proxy takes the first slot and the VPN connection hub proxy the
        // eleventh. The rest are null, so neither client may reach another hub.
        var hubs = new VpnHubConnection(
            new ResultHubProxy<IVpnMessageBridgeHubServer, IVpnMessageBridgeHubClient>(
                new TypedHubProxy<IVpnMessageBridgeHubServer, IVpnMessageBridgeHubClient>(_messageBridgeHub)),
            null!, null!, null!, null!, null!, null!, null!, null!, null!,
            new ResultHubProxy<IVpnConnectionHub, IEmptyHubClient>(
                new TypedHubProxy<IVpnConnectionHub, IEmptyHubClient>(_vpnConnectionHub)),
            null!, null!, null!, null!, null!, null!, null!);
        // One client and one bridge are shared by both connections, so every published message
        // reaches both. Their own filtering decides which one raises events.
        var client = new VpnConnectionClient(hubs);
        var adapter = new VpnConnectionAdapter(client, Substitute.For<ILocationResolver>(), Substitute.For<ISettingsStorage>(),
            Substitute.For<IRestrictedModeState>(), Substitute.For<ISubscriptionManager>());
        var bridge = new VpnMessageBridgeClient(hubs);
        _wireguard = new WireguardConnectionHubClient(adapter, client, bridge);
        _openVpn = new OpenVpnConnectionHubClient(adapter, client, bridge);
    }

    [Fact]
    public async Task WireguardStateAndPercentageFromTheServiceReachOnlyTheWireguardConnectionMapped()
    {
        var wireguardStates = new List<VpnStateChangedEventArgs>();
        var wireguardPercentages = new List<int>();
        var openVpnEvents = 0;
        _wireguard.VpnStateChanged += (_, e) => wireguardStates.Add(e);
        _wireguard.VpnStatePercentageChanged += (_, p) => wireguardPercentages.Add(p);
        _openVpn.VpnStateChanged += (_, _) => openVpnEvents++;
        _openVpn.VpnStatePercentageChanged += (_, _) => openVpnEvents++;
        var connectionId = Guid.NewGuid();

        // Protocol WireGuard must route the state change to the WireGuard connection alone.
        await ServicePublishes(new VpnConnectionStateChanged
        {
            ConnectionId = connectionId,
            NewState = Contract.VpnState.Connected,
            PreviousState = Contract.VpnState.Connecting,
            Protocol = Contract.VpnProtocol.WireGuard,
            Location = ContractLocation(),
            ChangedWithIntent = true,
            ConnectionReason = Calvelix.ServiceContracts.VpnConnection.Models.ConnectionReason.AutoConnect,
            ConnectionChangeIntent = Calvelix.ServiceContracts.VpnConnection.Models.ConnectionChangeIntent.Unknown,
            IsManualConnection = false
        });
        // A percentage for the known connection id reaches WireGuard.
        await ServicePublishes(new VpnConnectionPercentageChanged { ConnectionId = connectionId, Percentage = 70 });
        // A percentage for an id no connection has announced is dropped by both connections.
        await ServicePublishes(new VpnConnectionPercentageChanged { ConnectionId = Guid.NewGuid(), Percentage = 10 });

        var state = Assert.Single(wireguardStates);
        Assert.Equal(VpnState.Connected, state.State);
        Assert.Equal(VpnState.Connecting, state.PreviousState);
        Assert.Equal(VpnProtocol.WireGuard, state.CurrentProtocol);
        // Contract enums map to the domain enums by name. ChangedWithIntent is carried over as
        // IsDoneWithIntent.
        Assert.Equal(Calvelix.Domain.VPN.ConnectionReason.AutoConnect, state.ConnectionReason);
        Assert.True(state.IsDoneWithIntent);
        Assert.Equal("Frankfurt", state.Location.Value.Name);
        Assert.Equal(new[] { 70 }, wireguardPercentages);
        Assert.Equal(0, openVpnEvents);
    }

    [Fact]
    public async Task ConnectSendsItsProtocolToTheHubAndAFailedCallIsReportedAsAFailedAttempt()
    {
        var errors = new List<VpnErrorOccuredEventArgs>();
        _openVpn.VpnErrorOccurred += (_, e) => errors.Add(e);
        // Every non-generic invoke now fails. Connect must catch this and report it through
        // VpnErrorOccurred, since the await below would throw otherwise.
        _vpnConnectionHub.Failure = new InvalidOperationException("service gone");

        await _openVpn.Connect(DomainLocation(), new ServiceCredentials("user", "secret"), new(), VpnProtocol.OpenVpnTcp, attempt: 2);

        var call = Assert.Single(_vpnConnectionHub.Calls);
        Assert.Equal("Connect", call.Method);
        var request = Assert.IsType<VpnConnectRequest>(Assert.Single(call.Args));
        Assert.Equal(Contract.VpnProtocol.OpenVpnTcp, request.Protocol);
        // The domain location reaches the request by its connection name.
        Assert.Equal("de-fra.example", request.Location.ConnectionName);
        var error = Assert.Single(errors);
        // A failed hub call is reported with error code 1000. The message includes the exception
        // text, and the protocol is the one that was requested.
        Assert.Equal(1000, error.ErrorCode);
        Assert.Contains("service gone", error.ErrorMessage);
        Assert.Equal(VpnProtocol.OpenVpnTcp, error.VpnProtocol);
    }

    [Fact]
    public async Task ServiceConnectionOfOneFamilyReadsAsDisconnectedForTheOther()
    {
        // Only the state query is answered, because it is the one typed invoke here. The service
        // reports an OpenVPN UDP connection.
        _vpnConnectionHub.Answers["GetVpnConnectionState"] = new VpnConnectionState
        {
            VpnState = Contract.VpnState.Connected,
            PauseState = PauseStates.Disabled,
            ConnectionDetails = new VpnConnectionDetails
            {
                ConnectionId = Guid.NewGuid(),
                Protocol = Contract.VpnProtocol.OpenVpnUdp,
                Location = ContractLocation(),
                ConnectionDuration = TimeSpan.FromMinutes(3)
            }
        };

        var wireguardState = await _wireguard.GetCurrentConnectionState();
        var openVpnState = await _openVpn.GetCurrentConnectionState();

        // WireGuard must read another family's connection as disconnected, with no location.
        Assert.Equal(VpnState.Disconnected, wireguardState.State);
        Assert.False(wireguardState.Location.HasValue);
        Assert.Equal((VpnState.Connected, VpnProtocol.OpenVpnUdp), (openVpnState.State, openVpnState.CurrentProtocol));
        Assert.Equal("Frankfurt", openVpnState.Location.Value.Name);
    }

    private Task ServicePublishes(object message)
    {
        // The bridge subscribed this two-argument handler when it was built in the constructor, so
        // calling it plays the service's part.
        var handler = (Func<VpnMessageMetadata, JsonElement, Task>)_messageBridgeHub.Handlers["OnMessagePublished"];
        var metadata = new VpnMessageMetadata
        {
            AssemblyQualifiedName = message.GetType().AssemblyQualifiedName,
            MessageName = message.GetType().Name
        };
        // The body is serialized as the message's runtime type, and the metadata names that same
        // type.
        return handler(metadata, JsonSerializer.SerializeToElement(message, message.GetType()));
    }

    /// <summary>
    /// The connection name matches DomainLocation, so both sides describe the same place.
    /// </summary>
    private static Contract.Location ContractLocation() => new()
    {
        Id = Guid.NewGuid(),
        Name = "Frankfurt",
        ConnectionName = "de-fra.example",
        Code = "DE",
        Country = "Germany",
        IpAddress = "192.0.2.10"
    };

    private static Location DomainLocation() =>
        new(Guid.NewGuid(), "Frankfurt", "de-fra.example", new List<string>(), "DE", "Germany", "Hesse", 10, false,
            new List<string>(), LocationType.Generic, false, "key", Guid.Empty);
}
