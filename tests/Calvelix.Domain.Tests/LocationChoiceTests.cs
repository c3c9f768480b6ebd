using Caliburn.Micro;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.Authentication.Events;
using Calvelix.Domain.Errors;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Network;
using Calvelix.Domain.Resiliency;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Events;
using Calvelix.Domain.Settings.Locations;
using Calvelix.Domain.Settings.Locations.LocationValidation;
using Calvelix.Domain.Settings.Locations.QuickConnect;
using Calvelix.Domain.Subscriptions;
using Calvelix.Domain.VPN;
using Calvelix.Domain.WiFi;
using Calvelix.Utilities;
using Calvelix.Utilities.Functional;
using NSubstitute;
using NSubstitute.ExceptionExtensions;
using Xunit;
using ConnectionChangeIntent = Calvelix.Domain.Analytics.EventsParameters.VpnEvents.ConnectionChangeIntent;

namespace Calvelix.Domain.Tests;

/// <summary>
/// Which location quick connect and auto-connect choose.
/// </summary>
public class LocationChoiceTests
{
    /// <summary>
    /// xUnit builds a new instance per test, so these substitutes and their stubs never carry from
    /// one test to the next.
    /// </summary>
    private readonly ILocationValidator _validator = Substitute.For<ILocationValidator>();
    private readonly IRestrictedModeState _restrictedMode = Substitute.For<IRestrictedModeState>();

    [Fact]
    public async Task Quick_connect_takes_the_stored_optimal_type_or_the_preferred_location()
    {
        var settings = new UserSettings { OptimalLocationType = OptimalLocationType.Nearest };
        // TestSettings.Over wraps this same UserSettings object, so later changes to settings are
        // seen by quickConnect.
        var quickConnect = new QuickConnect(TestSettings.Over(settings), _validator, _restrictedMode);

        Option<Location> nearest = await quickConnect.GetOptimalLocation();
        Assert.Equal(OptimalLocationType.Nearest, Assert.IsType<OptimalLocation>(nearest.Value).OptimalType);

        var preferred = TestLocations.Server("se-1");
        settings.OptimalLocationType = OptimalLocationType.Preferred;
        settings.PreferredLocation = preferred;
        // The stored instance itself must come back, not a copy.
        Assert.Same(preferred, (await quickConnect.GetOptimalLocation()).Value);
    }

    [Fact]
    public async Task Quick_connect_refuses_a_multi_hop_preferred_location_in_restricted_mode_and_an_invalid_one()
    {
        var settings = new UserSettings { OptimalLocationType = OptimalLocationType.Preferred, PreferredLocation = TestLocations.MultiHop("de-se") };
        var quickConnect = new QuickConnect(TestSettings.Over(settings), _validator, _restrictedMode);
        // While restricted, the multi-hop preferred location yields an empty option rather than an
        // exception.
        _restrictedMode.IsRestricted.Returns(true);

        Assert.False((await quickConnect.GetOptimalLocation()).HasValue);

        _restrictedMode.IsRestricted.Returns(false);
        // Unrestricted, the refusal comes from the validator instead; its DomainException ends as
        // an empty option rather than propagating.
        _validator.GetValidatedLocation(Arg.Any<Location>(), PresetLocationType.QuickConnect)
            .Throws(new DomainException(DomainExceptionTypes.InvalidLocation));
        Assert.False((await quickConnect.GetValidatedOptimalLocation()).HasValue);
    }

    [Fact]
    public async Task Auto_connect_at_login_connects_to_the_validated_stored_location()
    {
        var stored = TestLocations.Server("nl-1");
        var validated = TestLocations.Server("nl-2");
        // The validator may replace the stored location, and the connect must use its result, not
        // the stored one.
        _validator.GetValidatedLocation(stored, PresetLocationType.AutoConnect).Returns(Option<Location>.Some(validated));
        var (manager, vpn, _) = AutoConnect(stored);

        await manager.HandleAsync(new UserLoggedIn(null), CancellationToken.None);

        await vpn.Received(1).Connect(validated, ConnectionChangeIntent.AutoConnect, ConnectionReason.AutoConnect);
    }

    [Fact]
    public async Task Auto_connect_falls_back_to_fastest_when_the_stored_location_is_invalid()
    {
        var stored = TestLocations.Server("nl-1");
        _validator.GetValidatedLocation(stored, PresetLocationType.AutoConnect)
            .Throws(new DomainException(DomainExceptionTypes.InvalidLocation));
        var (manager, vpn, settings) = AutoConnect(stored);
        bool failed = false;
        manager.AutoConnectFail += (_, _) => failed = true;

        await manager.HandleAsync(new UserLoggedIn(null), CancellationToken.None);

        Assert.True(failed);
        // An invalid stored location is replaced by Fastest both in the saved auto-connect choice
        // and in the connect.
        await settings.Received(1).SaveAutoConnectLocation(Arg.Is<Location>(l => l.OptimalType == OptimalLocationType.Fastest));
        await vpn.Received(1).Connect(Arg.Is<Location>(l => l.OptimalType == OptimalLocationType.Fastest), ConnectionChangeIntent.AutoConnect, ConnectionReason.AutoConnect);
    }

    private (AutoConnectManager, IVpnConnectionManager, ISettingsStorage) AutoConnect(Location stored)
    {
        var settings = Substitute.For<ISettingsStorage>();
        settings.GetAutoConnectLocation().Returns(stored);
        var vpn = Substitute.For<IVpnConnectionManager>();
        vpn.VpnState.Returns(VpnState.Disconnected);
        var wifi = Substitute.For<IWiFiManager>();
        wifi.IsCurrentWifiTrusted().Returns(false);
        var subscriptions = Substitute.For<ISubscriptionManager>();
        subscriptions.IsSubscriptionValid(Arg.Any<bool>()).Returns(true);
        var network = Substitute.For<INetworkAvailabilityChecker>();
        network.IsAvailableAsync().Returns(true);

        var manager = new AutoConnectManager(settings, vpn, wifi, _validator, subscriptions, network,
            Substitute.For<INetworkObserver>(), Substitute.For<IConnectionAutoRecoveryStorage>());
        manager.Initialize().GetAwaiter().GetResult();
        // ShouldConnectImmediately = false turns auto-connect on without connecting, so the single
        // Connect counted later comes from the login event.
        manager.HandleAsync(new AutoConnectStatusChanged { IsOn = true, ShouldConnectImmediately = false }, CancellationToken.None).GetAwaiter().GetResult();
        return (manager, vpn, settings);
    }
}
