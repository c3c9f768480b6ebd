using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Routing;
using Calvelix.Routing.Events;
using Calvelix.Routing.Models;
using NSubstitute;

namespace Calvelix.Tests;

/// <summary>
/// The app's area switch (a sidebar click ends in GlobalRouter.Open/StartFrom with a router type):
/// "about to change" is heard before the new area is activated and opens its screen, with the new
/// area already reported active, as the shell's handler reads it.
/// </summary>
public class GlobalRouterTests
{
    [Fact]
    public async Task SwitchingAreaRaisesChangingBeforeTheNewAreaActivatesAndOpens()
    {
        var provider = Substitute.For<IViewModelProvider>();
        provider.GetForView<Screen>().Returns(new Screen());
        var aggregator = new EventAggregator();
        var globalRouter = new GlobalRouter(provider, aggregator);
        var steps = new List<string>();
        var conductor = new Screen();
        globalRouter.CreateRouter(RouterType.Vpn, conductor,
            _ => Record(steps, "opened"), _ => Task.CompletedTask, () => Record(steps, "activated"));
        var changing = new ChangingRecorder(globalRouter, steps);
        aggregator.SubscribeOnPublishedThread(changing);

        await globalRouter.Open<Screen>(RouterType.Vpn);

        Assert.Equal(new[] { "changing Vpn", "activated", "opened" }, steps);
        Assert.Same(conductor, changing.ActiveConductor);
    }

    private static Task Record(List<string> steps, string step)
    {
        steps.Add(step);
        return Task.CompletedTask;
    }

    private sealed class ChangingRecorder(IGlobalRouter globalRouter, List<string> steps) : IHandle<ActiveRouterChanging>
    {
        public Screen? ActiveConductor { get; private set; }

        public Task HandleAsync(ActiveRouterChanging message, CancellationToken cancellationToken)
        {
            ActiveConductor = globalRouter.GetActiveConductorViewModel();
            return Record(steps, $"changing {message.RouterType}");
        }
    }
}
