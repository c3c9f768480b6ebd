/*
 * Starts a reconnect to the engine in four cases: the service starts, the engine disconnects,
 * setup finishes successfully, or the machine reports the Active power state. The class keeps no
 * state of its own. Every handler returns an already completed task, so the publisher never waits
 * for the reconnect to finish.
 */
using System.Threading;
using System.Threading.Tasks;
using TelleRen.Core.Contracts.EngineConnection;
using Calvelix.AntivirusService.Features.EngineConnection.Events;
using Calvelix.AntivirusService.Features.Setup.Events;
using Calvelix.AntivirusService.HostingEnvironment.Events;
using Calvelix.Messaging;
using Calvelix.Utilities;

namespace Calvelix.AntivirusService.Features.EngineConnection.Managers;

public class AntivirusEngineConnectionManager
    : IHandle<ServiceStarted>,
        IHandle<AntivirusEngineDisconnected>,
        IHandle<SetupFinished>,
        IHandle<PowerEvent>
{
    private readonly IAntivirusEngineConnector _connector;

    public AntivirusEngineConnectionManager(IEventAggregator eventAggregator, IAntivirusEngineConnector connector)
    {
        _connector = connector;
        eventAggregator.Subscribe(this);
    }

    public Task HandleAsync(AntivirusEngineDisconnected message, CancellationToken cancellationToken)
    {
        StartReconnect();

        return Task.CompletedTask;
    }

    public Task HandleAsync(PowerEvent message, CancellationToken cancellationToken)
    {
        // Every power state other than Active is ignored, so only the transition back to an active
        // machine triggers a reconnect.
        if (message.PowerState == HostingEnvironment.System.MachineState.Active)
        {
            StartReconnect();
        }

        return Task.CompletedTask;
    }

    public Task HandleAsync(ServiceStarted message, CancellationToken cancellationToken)
    {
        StartReconnect();

        return Task.CompletedTask;
    }

    public Task HandleAsync(SetupFinished message, CancellationToken cancellationToken)
    {
        // A failed setup leaves the connection alone.
        if (message.WasSuccess)
        {
            StartReconnect();
        }

        return Task.CompletedTask;
    }

    private void StartReconnect()
    {
        // The task from Reconnect is handed to Forget instead of being awaited, so the handler
        // returns at once and its outcome is not observed here.
        _connector.Reconnect().Forget();
    }
}
