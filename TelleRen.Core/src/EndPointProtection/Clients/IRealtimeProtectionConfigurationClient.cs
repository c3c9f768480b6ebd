using System.Threading.Tasks;
using Dalrotia.EndpointProtection;

namespace TelleRen.Core.EndPointProtection.Clients;

public interface IRealtimeProtectionConfigurationClient
{
    /// <summary>
    /// Each setting is its own call, and nothing here reads settings back.
    /// </summary>
    Task ConfigureQuarantine(bool isEnabled);
    Task ConfigureArchiveSettings(ArchivesSettings settings);
    Task ConfigureProtectionCloud(bool isEnabled);
    Task ConfigureBehaviorDetection(bool isEnabled);
    Task ConfigureScanNetworkDrives(bool isEnabled);
    Task ConfigureUrlCloudScan(bool isEnabled);
}
