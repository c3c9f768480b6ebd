using Calvelix.Infrastructure.Networking.DnsService.Resolvers;
using Calvelix.Service.Features.VpnConnection.Models;
using Calvelix.Service.Features.VpnConnection.Wireguard;
using Calvelix.Service.Features.VpnConnection.Wireguard.Anycast;
using Calvelix.Service.Features.VpnConnection.Wireguard.Authentication;
using Calvelix.Service.Features.VpnConnection.Wireguard.Events;
using Calvelix.Service.Features.VpnConnection.Wireguard.Recovery;
using Calvelix.Service.HostingEnvironment.Observers;
using Calvelix.Service.VPN.Wireguard.Configuration;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.ServiceContracts.VPN.Wireguard;
using Calvelix.Utilities.Network;
using Calvelix.Utilities.Tasks;
using FluentResults;
using NSubstitute;
using Xunit;

namespace Calvelix.Service.Tests;

/// <summary>
/// WireGuard self-heal when the tunnel's adapter is gone.
/// </summary>
public class WireguardSelfHealTests
{
    [Fact]
    public async Task A_second_recovery_task_leaves_the_running_one_unfinished_and_blocks_a_third()
    {
        var events = new RecordingEvents();
        var configuration = Substitute.For<IWireGuardConfiguration>();
        configuration.WireguardConfig.Returns(new WireguardConfig { Location = new Location { IpAddress = "192.0.2.7" } });
        var adapters = Substitute.For<INetworkAdapterProvider>();
        adapters.TryToFindCalvelixWireGuardAdapter(Arg.Any<NetworkAdapterCheckMethod>()).Returns(Result.Fail("no adapter"));
        var machine = Substitute.For<IMachineStateObserver>();
        machine.IsActive.Returns(true);
        var started = new List<Func<Task>>();
        var taskStarter = Substitute.For<ITaskStarter>();
        taskStarter.Start(Arg.Do<Func<Task>>(started.Add));
        var selfHeal = new WireguardSelfHeal(Substitute.For<IWireguardKeys>(), Substitute.For<IWireguardAnycast>(), configuration,
            Substitute.For<IWireguardConfigurator>(), Substitute.For<IResolverViaAnycast>(), events, adapters, taskStarter, machine, null!);
        var reconnect = new TaskCompletionSource();
        Func<Task> recover = () => reconnect.Task;

        await selfHeal.RecoverConnectionIfNeeded(recover, Guid.NewGuid(), NetworkAvailability.Unavailable);
        await selfHeal.RecoverConnectionIfNeeded(recover, Guid.NewGuid(), NetworkAvailability.Unavailable);
        var first = started[0]();
        await started[1]();
        await selfHeal.RecoverConnectionIfNeeded(recover, Guid.NewGuid(), NetworkAvailability.Unavailable);

        Assert.Equal(2, started.Count);
        Assert.DoesNotContain(events.Published, e => e is WireguardSelfHealFinished);
        reconnect.SetResult();
        await first;
        Assert.Single(events.Published.OfType<WireguardSelfHealFinished>());
    }
}
