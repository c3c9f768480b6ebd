using Calvelix.Service.Application.Options;
using Calvelix.Service.Features.VpnConnection.Wireguard;
using Calvelix.Service.Features.VpnConnection.Wireguard.Anycast;
using Calvelix.Service.Features.VpnConnection.Wireguard.Authentication;
using Calvelix.Service.VPN.Wireguard.Configuration;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.ServiceContracts.VPN.Wireguard;
using NSubstitute;
using Xunit;

namespace Calvelix.Service.Tests;

public sealed class WireGuardConfigurationTests : IDisposable
{
    /// <summary>
    /// Each test instance gets its own temporary folder, and Dispose deletes it with everything
    /// written into it.
    /// </summary>
    private readonly string _configFolder = Directory.CreateTempSubdirectory("calvelix-wg-").FullName;

    public void Dispose() => Directory.Delete(_configFolder, true);

    [Fact]
    public async Task TheConfiguratorsConfig_IsWrittenWithTheLocationsServerAndTheWholeIpv4Range()
    {
        var keys = Substitute.For<IWireguardKeys>();
        keys.GetOrRefreshKeys(Arg.Any<CancellationToken>()).Returns(new Keypair { Public = "client-public", Private = "client-private" });
        var location = new Location { Name = "Test", ConnectionName = "test-location", IpAddress = "203.0.113.7", WireguardPublicKey = "server-public" };
        var config = await new WireguardConfigurator(Substitute.For<IWireguardAnycast>(), keys).Build(location, ["10.255.255.1"], "user-1");

        var path = await new WireGuardConfiguration(new ConfigOptions { ConfigFolderPath = _configFolder }).UpdateAndSaveConfiguration(config);

        var lines = File.ReadAllLines(path);
        // 51820 is WireGuard's usual listen port. The location supplies only the address, so the
        // port is added when the config is built or saved.
        Assert.Contains("Endpoint = 203.0.113.7:51820", lines);
        Assert.Contains("AllowedIPs = 0.0.0.0/0", lines);
        // No Address line may be written, even though Build was given an address.
        Assert.DoesNotContain(lines, l => l.StartsWith("Address"));
    }
}
