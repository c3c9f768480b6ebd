using Calvelix.Domain.Deciphering;
using Calvelix.Domain.Resiliency;
using Calvelix.Domain.Settings.Interfaces;
using Calvelix.Utilities;
using Calvelix.Utilities.Timing;
using NSubstitute;
using Xunit;
using IComputerVpnStatusProvider = Calvelix.Infrastructure.Networking.VPN.IComputerVpnStatusProvider;

namespace Calvelix.Domain.Tests;

/// <summary>
/// Which API domain the app uses, over the real domain provider, on a network that blocks the default domain.
/// </summary>
public class ConstrainedUrlTests
{
    [Fact]
    public async Task While_disconnected_with_no_borders_on_and_the_default_blocked_the_alternative_domain_is_used()
    {
        var restrictedMode = Substitute.For<IRestrictedModeState>();
        restrictedMode.IsNoBordersEnabled.Returns(true);
        restrictedMode.IsDefaultDomainBlocked.Returns(true);
        var probe = Substitute.For<IRestrictionModeController>();
        // Only "api.alt.example" is stubbed as reachable; every other probe gets NSubstitute's
        // default, false, so the default domain counts as blocked.
        probe.IsDomainAvailable("api.alt.example", Arg.Any<int>()).Returns(true);
        var timeBased = Substitute.For<ITimeBasedDomainProvider>();
        timeBased.GetTimeBasedAlternativeDomain(Arg.Any<DateTime>()).Returns("alt.example");
        var ptr = Substitute.For<IPtrDomainProvider>();
        ptr.GetAllPtrDomains().Returns(new List<PtrEntry>());
        var network = Substitute.For<INetworkAvailabilityChecker>();
        network.IsAvailableAsync().Returns(true);
        var constrainedUrl = new ConstrainedUrl(restrictedMode, Substitute.For<IComputerVpnStatusProvider>(),
            new AvailableDomainProvider(probe, timeBased, Substitute.For<ITimeProvider>(), ptr, Substitute.For<IRestrictedModeSettings>()),
            network);

        Assert.Equal("alt.example", (await constrainedUrl.GetAvailableDomain()).Url);
        // The first call must have stored its result for the cached read.
        Assert.Equal("alt.example", (await constrainedUrl.GetCachedAvailableDomain()).Url);
    }

    [Fact]
    public async Task When_the_reverse_lookup_address_in_use_fails_and_the_default_is_back_the_default_is_used_with_its_host_name()
    {
        var probe = Substitute.For<IRestrictionModeController>();
        // The first probe of the default domain fails and every later one succeeds, since
        // NSubstitute repeats the last value.
        probe.IsDomainAvailable("api.vpnservice.example", Arg.Any<int>()).Returns(false, true);
        probe.IsDomainAvailable("203.0.113.5", Arg.Any<int>()).Returns(true);
        var ptr = Substitute.For<IPtrDomainProvider>();
        ptr.GetAllPtrDomains().Returns(new List<PtrEntry> { new("203.0.113.5", "ptr.edge.example") });
        var provider = new AvailableDomainProvider(probe, Substitute.For<ITimeBasedDomainProvider>(), Substitute.For<ITimeProvider>(),
            ptr, Substitute.For<IRestrictedModeSettings>());
        // With the default down, the reachable PTR address is returned as is.
        Assert.Equal("203.0.113.5", (await provider.RetrieveAvailableDomain()).Url);

        // The address in use is passed in. By now the default probes as reachable again and wins.
        var domain = await provider.RetrieveAvailableDomain("203.0.113.5");

        Assert.Equal("vpnservice.example", domain.Url);
        Assert.Equal("edge.vpnservice.example", provider.HostName);
    }
}
