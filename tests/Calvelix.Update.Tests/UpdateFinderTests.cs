using Calvelix.Update;
using Calvelix.Update.Internals;
using Calvelix.Update.Internals.Feed.Models;
using Calvelix.Update.Internals.Utility;
using Xunit;

namespace Calvelix.Update.Tests;

public class UpdateFinderTests
{
    private static Release Release(string version, int percentage = 100) => new()
    {
        Version = new Version(version),
        Title = version,
        UserPercentageAllowed = percentage,
        MinimumOsVersion = new Version(6, 1),
        Update = new ReleaseSetup { Url = new Uri($"https://updates.invalid/{version}.exe") }
    };

    private static IList<Channel> Feed(string minimumReleaseVersion = "1.0") =>
    [
        new Channel
        {
            Name = "Stable",
            MinimumReleaseVersion = new Version(minimumReleaseVersion),
            Releases = [Release("1.0"), Release("1.1"), Release("1.2", percentage: 10)]
        }
    ];

    private static Option<Internals.Update> Find(IList<Channel> feed, string userVersion) =>
        UpdateFinder.Find(feed, "stable", 50, new Version(userVersion), new Version(10, 0), isArm64: false);

    [Fact]
    public void Offers_the_newest_release_open_to_the_users_level_and_marks_it_required_below_the_minimum()
    {
        var normal = Find(Feed(), "1.0");
        Assert.Equal(new Version("1.1"), normal.Value.Version);
        Assert.Equal(UpdateType.Normal, normal.Value.Type);

        var required = Find(Feed(minimumReleaseVersion: "1.1"), "1.0");
        Assert.Equal(UpdateType.Required, required.Value.Type);

        Assert.False(Find(Feed(), "1.1").HasValue);
    }

    [Fact]
    public void Stops_at_the_earliest_required_release_that_has_a_setup_for_the_users_architecture()
    {
        Release Required(string version) { var release = Release(version); release.IsRequired = true; return release; }
        var feed = Feed();

        feed[0].Releases = [Required("1.1"), Required("1.2"), Release("1.3")];
        Assert.Equal(new Version("1.1"), Find(feed, "1.0").Value.Version);

        var bothSetups = Required("1.1");
        bothSetups.UpdateArm64 = new ReleaseSetup { Url = new Uri("https://updates.invalid/1.1-arm64.exe") };
        feed[0].Releases = [bothSetups, Release("1.3")];
        Assert.Equal(new Version("1.1"), Find(feed, "1.0").Value.Version);
    }

    [Fact]
    public void Reports_a_required_release_as_a_required_update()
    {
        var feed = Feed();
        feed[0].Releases[1].IsRequired = true;
        Assert.Equal(UpdateType.Required, Find(feed, "1.0").Value.Type);
    }
}
