/*
 * Restores adapters from configurations stored by an earlier session, then deletes the stored
 * entries of the adapters that succeeded. For each restored adapter, Run also keeps the matching
 * configuration from the context as it stood before the restore. Rollback reapplies those
 * configurations. It then saves again every stored configuration Run read, including ones that
 * were never restored.
 */
using NLog;
using Calvelix.Infrastructure.Networking.NetworkAdapters.Models;
using Calvelix.Infrastructure.Networking.WebContentBlocker;
using Calvelix.Service.Features.WebContentBlocker.Mappers;
using Calvelix.Utilities.Workflow;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;

namespace Calvelix.Service.Features.WebContentBlocker.Workflows.Common.Steps;

public class RestoreNetworkAdapterStep : ReversibleStepBase, IReversibleStep<IRestoreNetworkAdapterConfiguration>
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
    private readonly INetworkAdapterConfigurationRepository _networkAdapterConfigurationRepository;
    private readonly INetworkAdapterRestorer _networkAdapterRestorer;
    /// <summary>
    /// Holds configurations from the context, kept only for adapters that Run restored and that
    /// also appear in the context with the same id.
    /// </summary>
    private readonly List<NetworkAdapterConfiguration> _originalNetworkAdapterSettings = [];
    /// <summary>
    /// Holds every stored configuration Run read, restored or not, mapped to models.
    /// </summary>
    private readonly List<NetworkAdapterConfiguration> _userNetworkAdapterSettings = [];

    public RestoreNetworkAdapterStep(
        INetworkAdapterConfigurationRepository networkAdapterConfigurationRepository,
        INetworkAdapterRestorer networkAdapterRestorer)
    {
        _networkAdapterConfigurationRepository = networkAdapterConfigurationRepository;
        _networkAdapterRestorer = networkAdapterRestorer;
    }

    public async Task Run(IRestoreNetworkAdapterConfiguration context, CancellationToken token)
    {
        var currentConfigurations = context.NetworkAdaptersToRestore;
        // The adapters to restore come from the repository. The context list is used only to look
        // up each adapter's configuration before the restore.
        var previousSessionNetworkAdaptersForRestore = (await _networkAdapterConfigurationRepository.GetNetworkAdapterConfigurations())
            .Select(NetworkAdapterConfigurationMapper.MapToModel)
            .ToList();

        _userNetworkAdapterSettings.AddRange(previousSessionNetworkAdaptersForRestore);

        var restoredNetworkAdapterIds = new List<Guid>();
        foreach (var adapterToRestore in previousSessionNetworkAdaptersForRestore)
        {
            if (_networkAdapterRestorer.TryRestoreNetworkAdapter(adapterToRestore, token))
            {
                restoredNetworkAdapterIds.Add(adapterToRestore.NetworkAdapterId);
                // Example: stored adapters A and B both restore, but the context holds only A.
                // Only A's current configuration is kept, so Rollback reapplies A but not B.
                var currentAdapterConfiguration = currentConfigurations.FirstOrDefault(a => a.NetworkAdapterId == adapterToRestore.NetworkAdapterId);
                if (currentAdapterConfiguration is not null)
                {
                    _originalNetworkAdapterSettings.Add(currentAdapterConfiguration);
                }
            }
        }

        await _networkAdapterConfigurationRepository.CleanNetworkAdapterConfigurations(restoredNetworkAdapterIds);
    }

    public async Task Rollback(IRestoreNetworkAdapterConfiguration context)
    {
        _logger.Info("Rollbacking network adapter restore step");

        // If no restored adapter had a matching context configuration, Rollback returns before
        // saving again, so the removed entries stay removed.
        if (!_originalNetworkAdapterSettings.Any())
        {
            return;
        }

        foreach (var networkAdapterConfiguration in _originalNetworkAdapterSettings)
        {
            // The result is ignored and CancellationToken.None is used, so every adapter is
            // attempted whatever happened before.
            _networkAdapterRestorer.TryRestoreNetworkAdapter(networkAdapterConfiguration, CancellationToken.None);
        }

        var unrestoredNetworkAdapters = _userNetworkAdapterSettings
            .Select(NetworkAdapterConfigurationMapper.MapToData)
            .ToList();

        // Saves all configurations Run read, including those whose entries were never removed.
        await _networkAdapterConfigurationRepository.SaveNetworkAdapterConfigurations(unrestoredNetworkAdapters);
    }
}
