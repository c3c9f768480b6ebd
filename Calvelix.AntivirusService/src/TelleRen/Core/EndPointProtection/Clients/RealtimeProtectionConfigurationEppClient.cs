/*
 * Pushes real-time protection settings to a connected configurator by assigning one property per
 * call inside Using. The connected client is fetched once in the constructor and shared by all six
 * methods. Each setting travels in its own call, so changing several settings takes several calls.
 */
using System.Threading.Tasks;
using TelleRen.Core.EndPointProtection.Connection;
using Dalrotia.EndpointProtection;

namespace TelleRen.Core.EndPointProtection.Clients
{
    public class RealtimeProtectionConfigurationEppClient : IRealtimeProtectionConfigurationClient
    {
        private readonly ConnectedClient<IRealTimeProtectionConfigurator> _connectedClient;

        public RealtimeProtectionConfigurationEppClient(IConnectedClientProvider connectedClientProvider)
        {
            _connectedClient = connectedClientProvider.ForRealtimeProtectionConfigurator();
        }

        public Task ConfigureQuarantine(bool isEnabled)
        {
            // The lambda is an assignment expression, so its value is isEnabled itself. Only this
            // one property is set, and the others are left to their own methods.
            return _connectedClient.Using(c => c.IsQuarantineEnabled = isEnabled);
        }

        public Task ConfigureArchiveSettings(ArchivesSettings settings)
        {
            // The settings object is assigned as given, with no null check or copy made here.
            return _connectedClient.Using(c => c.ArchiveSettings = settings);
        }

        public Task ConfigureProtectionCloud(bool isEnabled)
        {
            return _connectedClient.Using(c => c.IsProtectionCloudScanEnabled = isEnabled);
        }

        public Task ConfigureBehaviorDetection(bool isEnabled)
        {
            return _connectedClient.Using(c => c.IsBehaviorDetectionsEnabled = isEnabled);
        }

        public Task ConfigureScanNetworkDrives(bool isEnabled)
        {
            return _connectedClient.Using(c => c.IsScanNetworkDrivesEnabled = isEnabled);
        }

        public Task ConfigureUrlCloudScan(bool isEnabled)
        {
            return _connectedClient.Using(c => c.IsUrlCloudScanEnabled = isEnabled);
        }
    }
}
