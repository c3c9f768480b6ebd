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
        Assert.Equal("alt.example", (await constrainedUrl.GetCachedAvailableDomain()).Url);
    }
}
