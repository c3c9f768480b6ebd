/*
 * Sends the context's allowlist to leak protection as a WebContentBlockerNetworkChanged event
 * through the event aggregator on Run. Rollback publishes the same event type with an empty list.
 */
using NLog;
using Calvelix.Messaging;
using Calvelix.ServiceContracts.WebContentBlocker.Events;
using Calvelix.Utilities.Workflow;

namespace Calvelix.Service.Features.WebContentBlocker.Workflows.Common.Steps;

public class ReconfigureLeakProtectionStep : ReversibleStepBase, IReversibleStep<ILeakProtectionReconfigurationSettings>
{
    private readonly IEventAggregator _eventAggregator;
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
    public ReconfigureLeakProtectionStep(
        IEventAggregator eventAggregator)
    {
        _eventAggregator = eventAggregator;
    }

    public async Task Run(ILeakProtectionReconfigurationSettings context, CancellationToken token)
    {
        // Entries are joined with a comma and a space. An empty allowlist logs nothing after
        // "allowing".
        _logger.Info($"Reconfiguring leak protection by allowing {string.Join(", ", context.Allowlist.ToList())}");

        var wcbNetworkChangedEvent = new WebContentBlockerNetworkChanged
        {
            IpAddressesToExcept = context.Allowlist
        };
        await _eventAggregator.PublishAsync(wcbNetworkChangedEvent, token);
    }

    public async Task Rollback(ILeakProtectionReconfigurationSettings context)
    {
        _logger.Info("Rollbacking leak protection");

        // An empty exception list replaces whatever Run published; no earlier list is restored.
        var wcbNetworkChangedEvent = new WebContentBlockerNetworkChanged
        {
            IpAddressesToExcept = []
        };

        // No token is passed because Rollback receives none.
        await _eventAggregator.PublishAsync(wcbNetworkChangedEvent);
    }
}
