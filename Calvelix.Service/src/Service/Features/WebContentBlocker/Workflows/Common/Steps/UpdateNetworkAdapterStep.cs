/*
 * Points each adapter in the context at the DNS listener address and records what it replaced so
 * the change can be undone. Run builds the new settings first. Then, for each adapter, it
 * remembers the original, applies the update through the adapter service and saves the originals
 * gathered so far to the repository. Rollback reapplies every remembered original and then clears
 * the stored records for those adapter IDs.
 */
using System.Linq;
using NLog;
using Calvelix.Infrastructure.Networking.NetworkAdapters;
using Calvelix.Infrastructure.Networking.NetworkAdapters.Models;
using Calvelix.Service.Features.WebContentBlocker.Mappers;
using Calvelix.Utilities.Workflow;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;
using Calvelix.Service.Features.WebContentBlocker.Services.NetworkServices;
using Calvelix.Service.Features.WebContentBlocker.Models;

namespace Calvelix.Service.Features.WebContentBlocker.Workflows.Common.Steps;

public class UpdateNetworkAdapterStep(
    INetworkAdapterService networkAdapterService,
    INetworkAdapterConfigurationRepository networkAdapterConfigurationRepository)
    : ReversibleStepBase, IReversibleStep<IUpdateNetworkAdapterConfiguration>
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
    /// <summary>
    /// An original is added before its update is applied, so Rollback still reverts an adapter
    /// whose update throws.
    /// </summary>
    private readonly List<NetworkAdapterConfiguration> _originalNetworkAdapterSettings = [];


    public async Task Run(IUpdateNetworkAdapterConfiguration context, CancellationToken token)
    {
        List<NetworkAdapterConfiguration> currentConfigurations = context.NetworkAdaptersToUpdate;
        List<NetworkAdapterConfiguration> updatedNetworkAdapterConfigurations =
            GetUpdatedNetworkAdapterConfigurations(currentConfigurations, context.ListenerEndpointIpv4);

        foreach (NetworkAdapterConfiguration updatedSettings in updatedNetworkAdapterConfigurations)
        {
            NetworkAdapterConfiguration originalSettings =
                currentConfigurations.First(a => a.NetworkAdapterId == updatedSettings.NetworkAdapterId);

            _logger.Info(
                $"Updating network adapter {updatedSettings.NetworkAdapterName} configuration to DNS IP address: {updatedSettings.PreferredDnsIpAddressIpv4}");
            _originalNetworkAdapterSettings.Add(originalSettings);
            await networkAdapterService.UpdateNetworkAdapterConfigurations(updatedSettings);
            // The whole accumulated list is saved on every pass, so after the second adapter the
            // repository receives both originals that pass the filter.
            await SaveNetworkAdapterConfigurations(_originalNetworkAdapterSettings, context.ListenerEndpointIpv4);
        }
    }

    public async Task Rollback(IUpdateNetworkAdapterConfiguration context)
    {
        foreach (NetworkAdapterConfiguration settings in _originalNetworkAdapterSettings)
        {
            _logger.Info(
                $"Updating network adapter {settings.NetworkAdapterName} configuration to DNS IP address: {settings.PreferredDnsIpAddressIpv4}");
            await networkAdapterService.UpdateNetworkAdapterConfigurations(settings);
        }

        List<Guid> adapterIds = _originalNetworkAdapterSettings.Select(a => a.NetworkAdapterId).ToList();
        // This runs only after all originals are reapplied, and it removes the saved records for
        // those same adapters.
        await networkAdapterConfigurationRepository.CleanNetworkAdapterConfigurations(adapterIds);
    }

    private static List<NetworkAdapterConfiguration> GetUpdatedNetworkAdapterConfigurations(
        List<NetworkAdapterConfiguration> networkAdapterConfigurations, IpEndpoint dnsListenerIpEndpoint)
    {
        // Only the preferred DNS is set, to the listener address. The alternative DNS and DHCP DNS
        // are cleared, and the profiles are carried over unchanged.
        return networkAdapterConfigurations.Select(p => new NetworkAdapterConfiguration
        {
            NetworkAdapterId = p.NetworkAdapterId,
            NetworkAdapterName = p.NetworkAdapterName,
            NetworkAdapterType = p.NetworkAdapterType,
            PreferredDnsIpAddressIpv4 = dnsListenerIpEndpoint.IpAddress,
            AlternativeDnsIpAddressIpv4 = null,
            DnsAddressesFromDhcp = null,
            ProfilesConfigurations = p.ProfilesConfigurations
        }).ToList();
    }

    private async Task SaveNetworkAdapterConfigurations(
        List<NetworkAdapterConfiguration> configurations, IpEndpoint dnsListenerIpEndpoint)
    {
        List<NetworkAdapterConfigurationData> updatedNetworkAdapterSettings = configurations
            .Where(a => CanBeRestoredToOriginalConfiguration(a, dnsListenerIpEndpoint))
            .Select(a => a.MapToData()).ToList();
        await networkAdapterConfigurationRepository.SaveNetworkAdapterConfigurations(
            updatedNetworkAdapterSettings);
    }

    /// <summary>
    /// Drops adapters whose preferred DNS already equals the listener address, so the listener is
    /// not saved as an address to restore. Static Equals compares IPAddress values by content and
    /// treats two nulls as equal.
    /// </summary>
    private static bool CanBeRestoredToOriginalConfiguration(
        NetworkAdapterConfiguration configuration, IpEndpoint dnsListenerIpEndpoint)
    {
        return configuration != null && !Equals(configuration.PreferredDnsIpAddressIpv4,
            dnsListenerIpEndpoint.IpAddress);
    }
}
