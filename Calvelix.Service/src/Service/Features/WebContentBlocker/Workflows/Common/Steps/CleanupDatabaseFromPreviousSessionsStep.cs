/*
 * Clears the DNS filter settings and stored network adapter configurations left by earlier
 * sessions, keeping copies in memory so Rollback can write them back. Run reads each set before
 * cleaning it and cleans only when something was found. Rollback saves only what Run captured, so
 * a Rollback before Run does nothing.
 */
using Calvelix.Service.Features.WebContentBlocker.Workflows.Common;
using Calvelix.Utilities.Workflow;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;

namespace Calvelix.Service.Features.WebContentBlocker.Workflows.Common.Steps;

public class CleanupDatabaseFromPreviousSessionsStep : ReversibleStepBase, IReversibleStep<ICleanUpSettings>
{
    private readonly IWebContentBlockerRepository _webContentBlockerRepository;
    private readonly INetworkAdapterConfigurationRepository _networkAdapterConfigurationRepository;

    /// <summary>
    /// This stays null until Run. A null or empty list means nothing was cleaned, so nothing is
    /// restored.
    /// </summary>
    private List<NetworkAdapterConfigurationData>? _originalNetworkAdapterConfigurationData;
    private DnsFilterSettingsData? _originalDnsFilterSettingsData;

    public CleanupDatabaseFromPreviousSessionsStep(
        IWebContentBlockerRepository webContentBlockerRepository,
        INetworkAdapterConfigurationRepository networkAdapterConfigurationRepository)
    {
        _webContentBlockerRepository = webContentBlockerRepository;
        _networkAdapterConfigurationRepository = networkAdapterConfigurationRepository;
    }

    public async Task Run(ICleanUpSettings context, CancellationToken token)
    {
        _originalDnsFilterSettingsData = await _webContentBlockerRepository.GetDnsFilterSettings();
        if(_originalDnsFilterSettingsData is not null)
        {
            await _webContentBlockerRepository.CleanDnsFilterSettings();
        }

        _originalNetworkAdapterConfigurationData = await _networkAdapterConfigurationRepository.GetNetworkAdapterConfigurations();

        // A null list from the repository is treated like an empty one, so the clean call is
        // skipped.
        if (_originalNetworkAdapterConfigurationData?.Any() ?? false)
        {
            await _networkAdapterConfigurationRepository.CleanAllNetworkAdapterConfigurations();
        }
    }

    /// <summary>
    /// Restores in the same order Run cleaned, each part guarded by the same condition Run used to
    /// decide whether to clean it.
    /// </summary>
    public async Task Rollback(ICleanUpSettings context)
    {
        if (_originalDnsFilterSettingsData is not null)
        {
            await _webContentBlockerRepository.SaveDnsFilterSettings(_originalDnsFilterSettingsData);
        }

        if (_originalNetworkAdapterConfigurationData?.Any() ?? false)
        {
            await _networkAdapterConfigurationRepository.SaveNetworkAdapterConfigurations(_originalNetworkAdapterConfigurationData);
        }
    }
}
