/*
 * Reconciles the stored DNS record of one network adapter with that adapter's current profile
 * list, saves the result and hands it to later steps as a one-item list. Run loads every stored
 * adapter record and keeps that list for Rollback. It matches the incoming adapter by
 * NetworkAdapterId. If the incoming adapter has a profile that storage lacks, that profile
 * replaces the stored profile the incoming adapter no longer has. The added profile takes the
 * stored DNS pair as its name servers, and the adapter's DNS fields come from the dropped profile.
 * Rollback rewrites the whole list that the last Run captured.
 */
using System.Linq;
using System.Net;
using NLog;
using Calvelix.Infrastructure.Networking.NetworkAdapters.Models;
using Calvelix.Service.Features.WebContentBlocker.Mappers;
using Calvelix.Utilities.Workflow;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;
using NetworkAdapterProfileConfiguration = Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker.NetworkAdapterProfileConfiguration;

namespace Calvelix.Service.Features.WebContentBlocker.Workflows.Common.Steps;

public class UpdateNetworkAdapterProfilesStep(INetworkAdapterConfigurationRepository networkAdapterConfigurationRepository)
    : ReversibleStepBase, IReversibleStep<IUpdateNetworkAdapterProfilesStep>
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
    /// <summary>
    /// This list starts empty and stays empty if Run returns early, so a rollback in that case
    /// passes an empty list to the repository.
    /// </summary>
    private List<NetworkAdapterConfigurationData> _previousNetworkAdapterConfiguration = [];

    public async Task Run(IUpdateNetworkAdapterProfilesStep context, CancellationToken token)
    {
        if (context.NetworkAdapterToUpdateProfiles is null)
        {
            return;
        }

        List<NetworkAdapterConfigurationData> existingNetworkAdapterConfiguration =
            await networkAdapterConfigurationRepository.GetNetworkAdapterConfigurations();
        // The snapshot is taken before any write, so Rollback can restore every adapter even
        // though only one record is saved below.
        _previousNetworkAdapterConfiguration = existingNetworkAdapterConfiguration;

        NetworkAdapterConfigurationData updatedNetworkConfiguration =
            context.NetworkAdapterToUpdateProfiles.MapToData();
        NetworkAdapterConfigurationData updatedConfiguration =
            UpdateNetworkAdapterConfiguration(updatedNetworkConfiguration, existingNetworkAdapterConfiguration);
        await networkAdapterConfigurationRepository.SaveNetworkAdapterConfigurations([updatedConfiguration]);

        List<NetworkAdapterConfiguration>? networkAdapter =
        [
            updatedConfiguration.MapToModel()
        ];
        // Both context properties receive the same list instance, which holds the one reconciled
        // adapter.
        context.NetworkAdaptersToUpdate = networkAdapter;
        context.NetworkAdaptersToRestore = networkAdapter;
    }

    public async Task Rollback(IUpdateNetworkAdapterProfilesStep context)
    {
        await networkAdapterConfigurationRepository.SaveNetworkAdapterConfigurations(_previousNetworkAdapterConfiguration);
    }

    private static List<NetworkAdapterProfileConfiguration> SynchronizeNetworkAdapterProfiles(
        List<NetworkAdapterProfileConfiguration> currentProfiles, NetworkAdapterProfileConfiguration? oldProfile,
        NetworkAdapterProfileConfiguration newProfile)
    {
        if (oldProfile != null)
        {
            currentProfiles.Remove(oldProfile);
        }

        currentProfiles.Add(newProfile);
        return currentProfiles;
    }

    private static IPAddress? GetNewPreferredDns(List<IPAddress>? dnsIpList)
    {
        if (dnsIpList?.Count is not > 0)
        {
            return null;
        }

        return dnsIpList[0];
    }

    /// <summary>
    /// This needs exactly two entries, so with three name servers the alternative DNS becomes null
    /// rather than the second entry.
    /// </summary>
    private static IPAddress? GetNewAlternativeDns(List<IPAddress>? dnsIpList)
    {
        if (dnsIpList?.Count is not 2)
        {
            return null;
        }

        return dnsIpList[1];
    }

    /// <summary>
    /// Picks the first profile in oldProfiles whose ProfileId is not in newConfiguration's
    /// profiles. It returns a copy of that profile whose NameServers are newConfiguration's
    /// non-null preferred and then alternative IPv4 DNS. It returns null when every profile ID is
    /// already known.
    /// </summary>
    private static NetworkAdapterProfileConfiguration? GetUpdatedOldMainProfile(
        NetworkAdapterConfigurationData newConfiguration, List<NetworkAdapterProfileConfiguration> oldProfiles)
    {
        NetworkAdapterProfileConfiguration? newProfile =
            FindNewProfile(oldProfiles, newConfiguration.ProfilesConfigurations);
        if (newProfile is null)
        {
            return null;
        }

        var nameServers = new List<IPAddress>();
        if (newConfiguration.PreferredDnsIpAddressIpv4 != null)
        {
            nameServers.Add(newConfiguration.PreferredDnsIpAddressIpv4);
        }
        if (newConfiguration.AlternativeDnsIpAddressIpv4 != null)
        {
            nameServers.Add(newConfiguration.AlternativeDnsIpAddressIpv4);
        }
        return newProfile with
        {
            NameServers = nameServers
        };
    }

    /// <summary>
    /// Returns the first entry of newProfiles whose ProfileId appears nowhere in oldProfiles. An
    /// empty oldProfiles list yields the first entry, and an empty newProfiles list yields null.
    /// </summary>
    private static NetworkAdapterProfileConfiguration? FindNewProfile(
        List<NetworkAdapterProfileConfiguration> newProfiles, List<NetworkAdapterProfileConfiguration> oldProfiles)
    {
        return newProfiles.FirstOrDefault(np =>
            oldProfiles.All(p =>
                p.ProfileId != np.ProfileId));
    }

    private static NetworkAdapterConfigurationData UpdateNetworkAdapterConfiguration(
        NetworkAdapterConfigurationData currentNetworkAdapterConfiguration,
        List<NetworkAdapterConfigurationData> configurations)
    {
        NetworkAdapterConfigurationData? networkAdapterConfiguration = configurations.FirstOrDefault(p =>
            p.NetworkAdapterId == currentNetworkAdapterConfiguration.NetworkAdapterId);
        if (networkAdapterConfiguration is null)
        {
            _logger.Info("Connected to new network adapter synchronization not needed");
            return currentNetworkAdapterConfiguration;
        }

        // The argument order matters here: this call finds a profile kept in storage but missing
        // from the incoming adapter, and it can be null. The next call looks the other way, for an
        // incoming profile that storage does not know.
        NetworkAdapterProfileConfiguration? newProfile =
            FindNewProfile(networkAdapterConfiguration.ProfilesConfigurations,
                currentNetworkAdapterConfiguration.ProfilesConfigurations);

        NetworkAdapterProfileConfiguration? oldProfile =
            GetUpdatedOldMainProfile(networkAdapterConfiguration, currentNetworkAdapterConfiguration.ProfilesConfigurations);
        if (oldProfile is null)
        {
            _logger.Info("Network profiles already synchronized");
            // No incoming profile is new, so the stored record comes back unchanged and the
            // incoming DNS values are not written.
            return networkAdapterConfiguration;
        }

        // Example: stored profiles [A with name servers X, Y] and stored DNS P, Q, with incoming
        // profiles [B]. B becomes B with name servers [P, Q], and the result has profiles [B],
        // preferred DNS X and alternative DNS Y.
        NetworkAdapterConfigurationData updatedConfiguration =
            GetUpdatedConfiguration(networkAdapterConfiguration, newProfile, oldProfile);
        return updatedConfiguration;
    }

    private static NetworkAdapterConfigurationData GetUpdatedConfiguration(
        NetworkAdapterConfigurationData currentNetworkAdapterConfiguration, NetworkAdapterProfileConfiguration? newProfile,
        NetworkAdapterProfileConfiguration oldOldProfile)
    {
        // ToList copies the stored profiles so that the source record keeps its list. The helper
        // removes the stored-only profile when it is non-null and appends the updated incoming one
        // at the end.
        List<NetworkAdapterProfileConfiguration>? networkAdapterProfiles = SynchronizeNetworkAdapterProfiles(
            currentNetworkAdapterConfiguration.ProfilesConfigurations.ToList(), newProfile, oldOldProfile);
        return currentNetworkAdapterConfiguration with
        {
            PreferredDnsIpAddressIpv4 = GetNewPreferredDns(newProfile?.NameServers),
            AlternativeDnsIpAddressIpv4 = GetNewAlternativeDns(newProfile?.NameServers),
            ProfilesConfigurations = networkAdapterProfiles
        };
    }
}
