using Autofac;
using Autofac.Core;
using Autofac.Extensions.DependencyInjection;
using Calvelix.Messaging;
using Calvelix.Service.Application.Options;
using Calvelix.Service.Features.VpnConnection.Common;
using Calvelix.Service.Features.VpnConnection.Contexts;
using Calvelix.Service.Features.VpnConnection.Events;
using Calvelix.Service.Features.VpnConnection.Exceptions;
using Calvelix.Service.Features.VpnConnection.Factories;
using Calvelix.Service.Features.VpnConnection.Models;
using Calvelix.Service.Features.VpnConnection.OpenVpn.Managers;
using Calvelix.Service.Features.VpnConnection.OpenVpn.Protocols;
using Calvelix.Service.Features.VpnConnection.OpenVpn.Providers;
using Calvelix.Service.Features.VpnConnection.Options;
using Calvelix.Service.Features.VpnConnection.Protocols;
using Calvelix.Service.Features.VpnConnection.Wireguard;
using Calvelix.Service.Features.VpnConnection.Wireguard.Protocols;
using Calvelix.Service.VPN.OpenVPN;
using Calvelix.Service.VPN.Wireguard.Configuration;
using Calvelix.Service.VPN.Wireguard.Options;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.ServiceContracts.VPN.OpenVPN.Models;
using Calvelix.ServiceContracts.VPN.Wireguard;
using Calvelix.ServiceContracts.VpnConnection.Models;
using Calvelix.Utilities.FileSystem;
using Calvelix.Vpn;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.FeatureAvailability;
using Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Repositories;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using static Calvelix.Service.Features.VpnConnection.Factories.ParameterMethods;
using ServiceCredentials = Calvelix.Service.Features.VpnConnection.OpenVpn.Models.ServiceCredentials;
using VpnConnectRequest = Calvelix.Service.Features.VpnConnection.Models.VpnConnectRequest;

namespace Calvelix.Service.Tests;

/// <summary>
/// The order of protocols and attempts of one connect request: ProtocolFactory with
/// ProtocolContextFactory and the connect-strategy options builds the attempts, the composite
/// strategy runs them, and the real WireGuard and OpenVPN strategies fail at the step where they
/// would hand over to WireGuard or OpenVPN. Decorators pass the strategy through.
/// </summary>
public sealed class ConnectStrategyTests : IDisposable
{
    /// <summary>
    /// Every count differs, so the attempts show which count applied: automatic 2+2+1, chosen
    /// WireGuard 3, restricted 1 per protocol.
    /// </summary>
    private static readonly VpnConnectStrategyOptions Options = new()
    {
        WireGuardAttemptCount = 3,
        OpenVpnTcpAttemptCount = 4,
        OpenVpnUdpAttemptCount = 5,
        WhenRestrictedAttemptCount = 1,
        AutomaticWireguardAttemptCount = 2,
        AutomaticOpenVpnTcpAttemptCount = 2,
        AutomaticOpenVpnUdpAttemptCount = 1,
        ManualOpenVpnTcpAttemptCount = 6,
        ManualOpenVpnUdpAttemptCount = 7,
    };

    private readonly TempDatabase _db = new();
    /// <summary>
    /// Folder for WireGuard configs, deleted in Dispose.
    /// </summary>
    private readonly string _configFolder = Directory.CreateTempSubdirectory("calvelix-wg-").FullName;
    private readonly RecordingEvents _events = new();
    private readonly Tunnels _tunnels = new();
    private readonly IContainer _container;

    public ConnectStrategyTests()
    {
        var services = new ServiceCollection()
            .AddSingleton<IExperimentRepository>(new ExperimentRepository(_db.Database))
            .AddServiceMediatR();
        var builder = new ContainerBuilder();
        builder.Populate(services);
        builder.RegisterInstance(Options);
        builder.RegisterType<ProtocolContextFactory>().AsImplementedInterfaces();
        builder.RegisterType<ProtocolFactory>().AsImplementedInterfaces();
        builder.RegisterType<CompositeProtocolStrategy>().AsSelf();
        builder.RegisterType<OpenVpnLocationStrategy>().AsSelf();
        // The WireGuard service, detector and pingers are not reached before the config step fails.
        builder.RegisterType<WireGuardProtocolStrategy>().AsSelf()
            .WithParameter(new ResolvedParameter((p, c) => !c.IsRegistered(p.ParameterType), (_, _) => null!));
        // Config files are written to the temp folder, not the real config path.
        builder.RegisterInstance(new WireGuardConfiguration(new ConfigOptions { ConfigFolderPath = _configFolder })).AsImplementedInterfaces();
        builder.RegisterInstance(new WireguardOptions
        {
            DefaultAvailabilityCheckTimeouts = [],
            DefaultAvailabilityCheckRetryCount = 1,
            PauseBeforeScStart = TimeSpan.Zero,
            ServiceStartTimeout = TimeSpan.FromSeconds(1),
            DevConPath = "devcon.exe",
            IsPhantomAdapterDetectionEnabled = false,
            ServiceDeletionTimeout = TimeSpan.FromSeconds(1),
            PauseAfterResolveBeforeReconnectToNewServer = TimeSpan.Zero,
            PingHosts = ["127.0.0.1"],
            HttpPingHosts = [],
            PingRetries = 1,
            PingTimeouts = [],
        });
        builder.RegisterType<FileSystemService>().AsImplementedInterfaces();
        // Published events are recorded; Attempts() reads the VpnConnectionAttempted ones from
        // them.
        builder.RegisterInstance(_events).As<IEventAggregator>();
        // One instance stands in for the WireGuard config builder, OpenVPN config and manager,
        // network checker and credentials provider.
        builder.RegisterInstance(_tunnels).AsImplementedInterfaces();
        _container = builder.Build();
    }

    /// <summary>
    /// The container is disposed before the database because its ExperimentRepository uses
    /// _db.Database.
    /// </summary>
    public void Dispose()
    {
        _container.Dispose();
        _db.Dispose();
        Directory.Delete(_configFolder, true);
    }

    [Fact]
    public async Task Automatic_TriesWireGuardThenTcpThenUdp_WithTheAutomaticCounts_AndObfuscatedTcpPortsPerAttempt()
    {
        // Disposing the context also ends the lifetime scope it was given.
        await using var context = NewContext(VpnProtocol.Automatic);
        var strategy = await CreateStrategy(context, Request(VpnProtocol.Automatic, LocationType.Obfuscated, Unrestricted()));

        await strategy.Initialize();
        // Every attempt fails, so Connect throws after the last one.
        await Assert.ThrowsAsync<VpnConnectionException>(strategy.Connect);

        // Automatic counts 2 WireGuard, 2 TCP, 1 UDP give five attempts, numbered across protocols
        // from 1 to 5.
        Assert.Equal(
            [(VpnProtocol.WireGuard, 1), (VpnProtocol.WireGuard, 2), (VpnProtocol.OpenVpnTcp, 3), (VpnProtocol.OpenVpnTcp, 4), (VpnProtocol.OpenVpnUdp, 5)],
            Attempts());
        // One config build per WireGuard attempt, each failing there.
        Assert.Equal(2, _tunnels.WireGuardConfigsBuilt);
        // For this location type the TCP port changes per attempt, 443 then 80, while the single
        // UDP attempt uses 1194.
        Assert.Equal([("TCP", 443), ("TCP", 80), ("UDP", 1194)], _tunnels.OpenVpnEntries.Select(e => (e.Protocol, e.Port)));
        // The context keeps its own count of attempts per protocol.
        Assert.Equal(2, context.ProtocolAttemptCounts[VpnProtocol.OpenVpnTcp]);
    }

    [Theory]
    // Restricted mode gives each protocol one attempt and leaves out a blocked port's protocol...
    [InlineData(VpnProtocol.Automatic, true, false, false, true, new[] { VpnProtocol.OpenVpnTcp, VpnProtocol.OpenVpnUdp })]
    // ...unless every port is blocked: then all three are tried.
    [InlineData(VpnProtocol.Automatic, true, true, true, true, new[] { VpnProtocol.WireGuard, VpnProtocol.OpenVpnTcp, VpnProtocol.OpenVpnUdp })]
    // A chosen protocol takes its own (not the automatic) count.
    [InlineData(VpnProtocol.WireGuard, false, false, false, false, new[] { VpnProtocol.WireGuard, VpnProtocol.WireGuard, VpnProtocol.WireGuard })]
    public async Task ProtocolsAndAttemptCounts_FollowTheRequest(VpnProtocol requested, bool wireGuardBlocked, bool tcpBlocked, bool udpBlocked, bool restricted, VpnProtocol[] expected)
    {
        // The alternative-ports flag is false in every row; only the three port flags and
        // restricted mode vary.
        var state = new RestrictedModeState
        {
            IsRestricted = restricted,
            IsWireGuardPortBlocked = wireGuardBlocked,
            IsOpenVpnTcpPortBlocked = tcpBlocked,
            IsOpenVpnUdpPortBlocked = udpBlocked,
            IsAllOpenVpnPortAlternativesBlocked = false,
        };
        await using var context = NewContext(requested);
        var strategy = await CreateStrategy(context, Request(requested, LocationType.Generic, state));

        // Connect throws once every attempt has failed; only the recorded attempt order matters
        // here.
        try
        {
            await strategy.Initialize();
            await strategy.Connect();
        }
        catch (VpnConnectionException)
        {
        }

        Assert.Equal(expected, Attempts().Select(a => a.Protocol));
    }

    private VpnConnectionContext NewContext(VpnProtocol protocol)
    {
        // Each context gets a new child scope of the shared container.
        return new VpnConnectionContext(_container.BeginLifetimeScope(), Guid.NewGuid(), protocol, "test-location");
    }

    /// <summary>
    /// As VpnConnectionFactory builds the strategy for a request that names the protocol.
    /// </summary>
    private static async Task<IVpnProtocolStrategy> CreateStrategy(VpnConnectionContext context, VpnConnectRequest request)
    {
        // The decorator factory passed in returns each strategy unchanged, so the strategy's own
        // failures reach the test.
        var factory = context.Resolve<IProtocolFactory>(
            TypedParameterOf(context),
            TypedParameterOf(request),
            TypedParameterOf<IDecoratorFactory>(new PassThroughDecorators()));
        // Automatic and any other protocol value get the automatic strategy.
        return request.Protocol switch
        {
            VpnProtocol.WireGuard => await factory.CreateWireguardStrategy(),
            VpnProtocol.OpenVpnTcp => factory.CreateOpenVpnTcpStrategy(),
            VpnProtocol.OpenVpnUdp => factory.CreateOpenVpnUdpStrategy(),
            _ => await factory.CreateAutomaticStrategy(),
        };
    }

    private List<(VpnProtocol Protocol, int AttemptNr)> Attempts()
    {
        // Attempt events in the order they were published.
        return _events.Published.OfType<VpnConnectionAttempted>().Select(a => (a.Protocol, a.AttemptNr)).ToList();
    }

    internal static RestrictedModeState Unrestricted() => new()
    {
        IsRestricted = false,
        IsWireGuardPortBlocked = false,
        IsOpenVpnTcpPortBlocked = false,
        IsOpenVpnUdpPortBlocked = false,
        IsAllOpenVpnPortAlternativesBlocked = false,
    };

    /// <summary>
    /// The connection name matches the "test-location" given to every context.
    /// </summary>
    internal static VpnConnectRequest Request(VpnProtocol protocol, LocationType type, RestrictedModeState state) => new()
    {
        ConnectionId = Guid.NewGuid(),
        Protocol = protocol,
        Location = new Location { Name = "Test", ConnectionName = "test-location", IpAddress = "127.0.0.1", Type = type },
        DnsHosts = ["127.0.0.1"],
        RestrictedModeState = state,
        SubscriptionState = new SubscriptionState { UserId = "user-1", IsSubscriptionValid = true },
        ConnectionReason = ConnectionReason.Regular,
        ConnectionChangeIntent = default,
    };

    /// <summary>
    /// The points where the strategies hand over to WireGuard and OpenVPN; each records what it was
    /// given and fails, so the composite moves to the next attempt.
    /// </summary>
    private sealed class Tunnels : IWireguardConfigurator, IOpenVpnConfig, IOpenVpnConnectionManager, INetworkChecker, IServiceCredentialsProvider
    {
        /// <summary>
        /// A field rather than a property, so Interlocked.Increment can take it by ref.
        /// </summary>
        public int WireGuardConfigsBuilt;
        public List<OpenVpnEntry> OpenVpnEntries { get; } = new();

        public Task<WireguardConfig> Build(Location location, string[] dns, string userId, CancellationToken token = default)
        {
            Interlocked.Increment(ref WireGuardConfigsBuilt);
            // Failing here stops each WireGuard attempt at the config step.
            throw new InvalidOperationException("no WireGuard here");
        }

        /// <summary>
        /// The single-DNS overload forwards, so builds through either overload are counted.
        /// </summary>
        public Task<WireguardConfig> Build(Location location, string dns, string userId, CancellationToken token = default) => Build(location, [dns], userId, token);

        public Task<string> Generate(OpenVpnEntry connection)
        {
            // The entry is recorded before throwing, so the port of every OpenVPN attempt can be
            // checked.
            OpenVpnEntries.Add(connection);
            throw new InvalidOperationException("no OpenVPN here");
        }

        public void DeleteOpenVpnConfigFilesSafely() { }

        public event EventHandler<OpenVpnStatusChangedEventArgs>? StatusChanged;
        public event EventHandler<OpenVpnErrorOccuredEventArgs>? ErrorOccured;
        public Task Connect(OpenVpnConnection openVpnConnection) => throw new NotSupportedException();
        public Task Disconnect() => Task.CompletedTask;

        public Task Initialize() => Task.CompletedTask;
        public Task CheckNetwork(Guid connectionId, NetworkCheckStage stage, CancellationToken cancellationToken) => Task.CompletedTask;

        /// <summary>
        /// Credentials are returned for every location type and user.
        /// </summary>
        public Task<ServiceCredentials?> GetServiceCredentials(LocationType locationType, string userId) =>
            Task.FromResult<ServiceCredentials?>(new ServiceCredentials { Username = "svc", Password = "secret" });
        public Task<ServiceCredentials?> GetServiceCredentials() => throw new NotSupportedException();
        public Task DeleteServiceCredentials() => throw new NotSupportedException();
        public Task<bool> TryRefreshServiceCredentials() => throw new NotSupportedException();
    }

    /// <summary>
    /// Every decorator returns the strategy it is given.
    /// </summary>
    private sealed class PassThroughDecorators : IDecoratorFactory
    {
        public IVpnProtocolStrategy ProtocolLoggingDecorator(IVpnProtocolStrategy s) => s;
        public IVpnProtocolStrategy OpenVpnLeakProtectionDecorator(IVpnProtocolStrategy s, Location location) => s;
        public IVpnProtocolStrategy Ipv6ProtocolDecorator(IVpnProtocolStrategy s) => s;
        public IVpnProtocolStrategy WireguardLeakProtectionDecorator(IVpnProtocolStrategy s) => s;
        public IVpnProtocolStrategy WireguardPhantomDevicesRemoveDecorator(IVpnProtocolStrategy s) => s;
        public IVpnProtocolStrategy WireGuardUnexpectedDisconnectDecorator(IVpnProtocolStrategy s) => s;
        public IVpnProtocolStrategy WireGuardSelfHealDecorator(IVpnProtocolStrategy s) => s;
        public IVpnProtocolStrategy OpenVpnServiceCredentialsRefreshDecorator(IVpnProtocolStrategy s) => s;
        public IVpnProtocolStrategy UnexpectedDisconnectDecorator(IVpnProtocolStrategy s, Location location) => s;
        public IVpnProtocolStrategy OpenVpnSelfHealDecorator(IVpnProtocolStrategy s) => s;
        public IVpnProtocolStrategy WireGuardPostQuantumDecorator(IVpnProtocolStrategy s) => s;
        public IVpnProtocolStrategy OpenVpnAwaitStateDecorator(IVpnProtocolStrategy s) => s;
        public IVpnProtocolStrategy WireGuardReenableKillSwitchDecorator(IVpnProtocolStrategy s) => s;
        public IVpnProtocolStrategy SubscriptionValidationDecorator(IVpnProtocolStrategy s, SubscriptionState subState) => s;
    }
}
