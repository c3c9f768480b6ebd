using Calvelix.Service.Features.Bypasser.Routing;
using Calvelix.Utilities.SystemProcesses;
using Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Repositories;
using NSubstitute;
using Xunit;

namespace Calvelix.Service.Tests;

/// <summary>
/// IpRoutingManager over the service's LiteDB settings store and a process helper that records the
/// route commands.
/// </summary>
public sealed class IpRoutingManagerTests : IDisposable
{
    /// <summary>
    /// Each test class instance gets its own temporary database file, deleted on Dispose, so stored
    /// routes never carry over between tests.
    /// </summary>
    private readonly TempDatabase _db = new();

    public void Dispose() => _db.Dispose();

    [Fact]
    public async Task AddRoutes_ReplacesTheEarlierRoutesAndList_AndDeleteRoutesEmptiesTheList()
    {
        var settings = new SettingsLegacyRepository(_db.Database);
        var processes = Substitute.For<IProcessHelper>();
        var manager = new IpRoutingManager(processes, settings);

        // The second call passes a subset of the first. The route for the dropped IP must be
        // deleted, and the stored list must be replaced rather than merged.
        await manager.AddRoutes(["192.0.2.1", "192.0.2.2"], 7, "198.51.100.1");
        await manager.AddRoutes(["192.0.2.2"], 7, "198.51.100.1");

        // Keeps only the recorded calls whose first argument is "route"; the second argument is
        // the command text checked below.
        var routeArguments = processes.ReceivedCalls().Select(c => c.GetArguments()).Where(a => (string)a[0]! == "route").Select(a => (string)a[1]!);
        Assert.Contains("delete 192.0.2.1", routeArguments);
        Assert.Equal(["192.0.2.2"], (await settings.GetSplitTunnelingSettings()).BypassedIps.Select(b => b.Ip));

        await manager.DeleteRoutes();

        Assert.Empty((await settings.GetSplitTunnelingSettings()).BypassedIps);
    }
}
