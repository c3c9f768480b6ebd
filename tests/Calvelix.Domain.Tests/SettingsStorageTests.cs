using Calvelix.Domain.Locations;
using Calvelix.Domain.Settings;
using Xunit;

namespace Calvelix.Domain.Tests;

public class SettingsStorageTests
{
    [Fact]
    public async Task Last_location_leads_the_recent_list_without_duplicates_and_keeps_three()
    {
        var (a, b, c, d) = (TestLocations.Server("a"), TestLocations.Server("b"), TestLocations.Server("c"), TestLocations.Server("d"));
        var settings = new UserSettings { RecentLocations = new List<Location> { a, b, c } };
        var storage = TestSettings.Over(settings);
        List<Location> published = null;
        storage.RecentLocationsUpdated += (_, list) => published = list;

        await storage.SaveLastLocation(b);
        Assert.Equal(new[] { b, a, c }, settings.RecentLocations);

        await storage.SaveLastLocation(d);
        Assert.Equal(new[] { d, b, a }, settings.RecentLocations);
        Assert.Same(d, settings.LastLocation);
        Assert.Equal(settings.RecentLocations, published);
    }

    [Fact]
    public async Task Removing_a_dedicated_ip_falls_back_to_fastest_wherever_it_was_chosen()
    {
        var dedicated = TestLocations.Server("dip", dedicatedIpId: 7);
        var other = TestLocations.Server("nl-1");
        var settings = new UserSettings
        {
            DedicatedIpLocations = new List<Location> { dedicated },
            RecentLocations = new List<Location> { dedicated, other },
            AutoConnectLocation = dedicated,
            PreferredLocation = dedicated,
            OptimalLocationType = OptimalLocationType.Preferred,
        };
        var storage = TestSettings.Over(settings);

        await storage.RemoveDedicatedIpLocations(7);

        Assert.Empty(settings.DedicatedIpLocations);
        Assert.Equal(new[] { other }, settings.RecentLocations);
        Assert.Equal(OptimalLocationType.Fastest, settings.AutoConnectLocation.OptimalType);
        Assert.Equal(OptimalLocationType.Fastest, settings.PreferredLocation.OptimalType);
        Assert.Equal(OptimalLocationType.Fastest, settings.OptimalLocationType);
    }

    [Fact]
    public async Task A_local_network_choice_made_by_the_user_outlives_server_updates()
    {
        var settings = new UserSettings();
        var storage = TestSettings.Over(settings);

        await storage.UpdateMaliciousNetworkDetectionSettings(isLocalNetworkEnabled: false, isInvisibleToLanToggleVisible: true, isMaliciousLocalNetworkDetectionEnabled: true);
        await storage.SaveIsLocalNetworkAvailable(true);
        await storage.UpdateMaliciousNetworkDetectionSettings(isLocalNetworkEnabled: false, isInvisibleToLanToggleVisible: true, isMaliciousLocalNetworkDetectionEnabled: false);

        Assert.True(await storage.GetIsLocalNetworkEnabled());
        Assert.False((await storage.GetMaliciousNetworkDetectionSettings()).IsMaliciousLocalNetworkDetectionEnabled);
    }

    [Fact]
    public async Task Kill_switch_notifications_read_back_as_saved()
    {
        var storage = TestSettings.Over(new UserSettings());

        await storage.SaveKillSwitchNotificationsEnabled(false);

        Assert.False(await storage.GetIsKillSwitchNotificationsEnabled());
    }
}
