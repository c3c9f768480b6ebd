/*
 * Restores network adapters from configurations held in a repository and reports the restored ones
 * back to it. Each stored configuration is mapped to an internal model and handed to the restorer
 * in turn. Its adapter id is collected only when the restorer returns true, and a false result is
 * logged as a warning. After the loop, the repository's cleanup call receives only the collected
 * ids, so it gets an empty list when there are no configurations or no successes.
 */
using MediatR;
using NLog;
using Calvelix.Infrastructure.Networking.NetworkAdapters.Models;
using Calvelix.Infrastructure.Networking.WebContentBlocker;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;
using Calvelix.Vpn.Setup.Mappers;

namespace Calvelix.Vpn.Setup.Commands.Handlers;

public class RestoreNetworkAdaptersCommandHandler(
    INetworkAdapterConfigurationRepository networkAdapterConfigurationRepository,
    INetworkAdapterRestorer networkAdapterRestorer) : IRequestHandler<RestoreNetworkAdaptersCommand>
{
    private static readonly NLog.ILogger _logger = NLog.LogManager.GetCurrentClassLogger();

    public async Task Handle(RestoreNetworkAdaptersCommand request, CancellationToken cancellationToken)
    {
        _logger.Info("Started restoring network adapters");

        var restoredNetworkAdaptersIds = new List<Guid>();

        // Select is deferred, so ToInternal runs for each item only as the loop reaches it.
        var networkAdapterConfigurations = (await networkAdapterConfigurationRepository.GetNetworkAdapterConfigurations()).Select(x => x.ToInternal());
        foreach (NetworkAdapterConfiguration networkAdapterConfiguration in networkAdapterConfigurations)
        {
            if (networkAdapterRestorer.TryRestoreNetworkAdapter(networkAdapterConfiguration, cancellationToken))
            {
                restoredNetworkAdaptersIds.Add(networkAdapterConfiguration.NetworkAdapterId);
            }
            else
            {
                _logger.Warn(
                    $"Failed to restore network adapter {networkAdapterConfiguration.NetworkAdapterId} with preferred dns address {networkAdapterConfiguration.PreferredDnsIpAddressIpv4}");
            }
        }

        await networkAdapterConfigurationRepository.CleanNetworkAdapterConfigurations(restoredNetworkAdaptersIds);

        _logger.Info($"Finished restoring {restoredNetworkAdaptersIds.Count} network adapters");
    }
}
