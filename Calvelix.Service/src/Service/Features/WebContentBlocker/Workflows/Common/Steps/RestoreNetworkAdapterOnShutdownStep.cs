/*
 * Restores the network adapters listed in the context, then removes the stored configurations of
 * those that came back. Each adapter is tried on its own, and a false return leaves that adapter's
 * stored configuration in place. Rollback only logs a warning.
 */
using NLog;
using Calvelix.Infrastructure.Networking.WebContentBlocker;
using Calvelix.Utilities.Workflow;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;
using System.Threading.Tasks;

namespace Calvelix.Service.Features.WebContentBlocker.Workflows.Common.Steps;

public class RestoreNetworkAdapterOnShutdownStep : ReversibleStepBase, IReversibleStep<IRestoreNetworkAdapterOnShutdownConfiguration>
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
    private readonly INetworkAdapterConfigurationRepository _networkAdapterConfigurationRepository;
    private readonly INetworkAdapterRestorer _networkAdapterRestorer;

    public RestoreNetworkAdapterOnShutdownStep(
        INetworkAdapterConfigurationRepository networkAdapterConfigurationRepository,
        INetworkAdapterRestorer networkAdapterRestorer)
    {
        _networkAdapterConfigurationRepository = networkAdapterConfigurationRepository;
        _networkAdapterRestorer = networkAdapterRestorer;
    }

    public async Task Run(IRestoreNetworkAdapterOnShutdownConfiguration context, CancellationToken token)
    {
        var restoredNetworkAdapterIds = new List<Guid>();

        // The token is handed to the restorer for each adapter; the loop itself does not check it.
        foreach (var adapterToRestore in context.NetworkAdaptersToRestore)
        {
            if (_networkAdapterRestorer.TryRestoreNetworkAdapter(adapterToRestore, token))
            {
                restoredNetworkAdapterIds.Add(adapterToRestore.NetworkAdapterId);
            }
        }

        // This is called even when the list is empty. Only the ids of successful restores are
        // removed.
        await _networkAdapterConfigurationRepository.CleanNetworkAdapterConfigurations(restoredNetworkAdapterIds);
    }

    /// <summary>
    /// Nothing is undone: restored adapters stay restored and the removed records are not saved
    /// again.
    /// </summary>
    public Task Rollback(IRestoreNetworkAdapterOnShutdownConfiguration context)
    {
        _logger.Warn("Failed to restore network adapters on shutdown");
        return Task.CompletedTask;
    }
}
