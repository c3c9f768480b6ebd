/*
 * Writes real-time protection settings: quarantine, archive handling, protection cloud, behavior
 * detection, network drive scanning and cloud URL scanning. Each method is one Execute setting a
 * single configurator property, through a connected client requested at construction; nothing is
 * read back.
 */
using System.Threading.Tasks;
using TelleRen.Core.EndPointProtection.Connection;
using Dalrotia.EndpointProtection;

namespace TelleRen.Core.EndPointProtection.Clients;

public class RealtimeProtectionConfigurationEppClient : IRealtimeProtectionConfigurationClient
{
    private readonly ConnectedClient<IRealTimeProtectionConfigurator> _client;

    public RealtimeProtectionConfigurationEppClient(IConnectedClientProvider connectedClientProvider)
    {
        _client = connectedClientProvider.ForRealtimeProtectionConfigurator();
    }

    public async Task ConfigureQuarantine(bool isEnabled)
    {
        await _client.Execute(c => c.IsQuarantineEnabled = isEnabled);
    }

    public async Task ConfigureArchiveSettings(ArchivesSettings settings)
    {
        // The settings object is assigned as passed in, without any check here.
        await _client.Execute(c => c.ArchiveSettings = settings);
    }

    public async Task ConfigureProtectionCloud(bool isEnabled)
    {
        await _client.Execute(c => c.IsProtectionCloudScanEnabled = isEnabled);
    }

    public async Task ConfigureBehaviorDetection(bool isEnabled)
    {
        await _client.Execute(c => c.IsBehaviorDetectionsEnabled = isEnabled);
    }

    public async Task ConfigureScanNetworkDrives(bool isEnabled)
    {
        await _client.Execute(c => c.IsScanNetworkDrivesEnabled = isEnabled);
    }

    public async Task ConfigureUrlCloudScan(bool isEnabled)
    {
        // A flag of the same name is also set by NetProtectionConfigurationEppClient, on the net
        // protection configurator rather than this one.
        await _client.Execute(c => c.IsUrlCloudScanEnabled = isEnabled);
    }
}
