using Autofac;
using Calvelix.Service.Features.VpnConnection.Common;
using Calvelix.Service.Features.VpnConnection.Connectors;
using Calvelix.Service.Features.VpnConnection.Factories;
using Calvelix.Service.Features.VpnConnection.Protocols;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.Utilities.Windows.Analytics;
using NSubstitute;
using Xunit;

namespace Calvelix.Service.Tests;

/// <summary>
/// The protocol VpnConnectionFactory picks for a location type, read from the strategy it hands to
/// the connection.
/// </summary>
public sealed class VpnConnectionFactoryTests
{
    [Theory]
    [InlineData(LocationType.Obfuscated, VpnProtocol.OpenVpnTcp)]
    [InlineData(LocationType.Static, VpnProtocol.WireGuard)]
    public async Task WireGuardRequested_ObfuscatedGetsOpenVpnTcp_StaticGetsTheRequestedProtocol(LocationType type, VpnProtocol expected)
    {
        // A distinct substitute per protocol lets Assert.Same show which factory method was used.
        var strategies = new Dictionary<VpnProtocol, IVpnProtocolStrategy>
        {
            [VpnProtocol.OpenVpnTcp] = Substitute.For<IVpnProtocolStrategy>(),
            [VpnProtocol.WireGuard] = Substitute.For<IVpnProtocolStrategy>(),
        };
        var protocols = Substitute.For<IProtocolFactory>();
        protocols.CreateOpenVpnTcpStrategy().Returns(strategies[VpnProtocol.OpenVpnTcp]);
        protocols.CreateWireguardStrategy().Returns(strategies[VpnProtocol.WireGuard]);
        IVpnProtocolStrategy? chosen = null;
        var builder = new ContainerBuilder();
        builder.RegisterInstance(protocols);
        builder.RegisterInstance(Substitute.For<IDecoratorFactory>());
        builder.RegisterInstance(Substitute.For<INetworkChecker>());
        builder.RegisterInstance(Substitute.For<IPerformanceTracer>());
        // Captures the strategy the factory passes as a typed parameter, instead of building a
        // real connection.
        builder.Register((_, p) =>
        {
            chosen = p.TypedAs<IVpnProtocolStrategy>();
            return Substitute.For<IVpnConnection>();
        });
        await using var container = builder.Build();

        await new VpnConnectionFactory(container).CreateVpnConnectionWithLocation(
            ConnectStrategyTests.Request(VpnProtocol.WireGuard, type, ConnectStrategyTests.Unrestricted()));

        Assert.Same(strategies[expected], chosen);
    }
}
