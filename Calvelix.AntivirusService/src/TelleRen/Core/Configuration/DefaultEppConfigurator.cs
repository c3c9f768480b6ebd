/*
 * Sets up endpoint protection in a fixed order. First it turns the realtime scan engine's options
 * on or off and applies its archive limits, then it starts net protection, and then AMSI. Each
 * step awaits the client call before it, and every step is logged before and after, so the log
 * shows where a failure stopped.
 */
using Dalrotia.EndpointProtection;
using NLog;
using TelleRen.Core.Contracts.Configuration;
using TelleRen.Core.EndPointProtection.Clients;
using System.Threading.Tasks;

namespace TelleRen.Core.Configuration {
    
	/// <inheritdoc />
	public class DefaultEppConfigurator : IEngineConfigurator
	{
		private readonly IRealtimeProtectionConfigurationClient _rtpConfigurationClient;

		private readonly INetProtectionClient _netProtectionClient;

		private readonly IAmsiClient _amsiClient;

		private static readonly ILogger _log = LogManager.GetCurrentClassLogger();

		public DefaultEppConfigurator(
			IRealtimeProtectionConfigurationClient rtpConfigurationClient,
			INetProtectionClient netProtectionClient,
			IAmsiClient amsiClient)
		{
			_rtpConfigurationClient = rtpConfigurationClient;
			_netProtectionClient = netProtectionClient;
			_amsiClient = amsiClient;
		}
		
		/// <summary>
		/// The steps run one after another, not in parallel. If any awaited call throws, the
		/// exception reaches the caller and the later steps never run.
		/// </summary>
		public async Task Configure()
		{
			await ConfigureScanEngine();
			await ConfigureNetProtection();
			await ConfigureAmsi();
		}

		private async Task ConfigureScanEngine()
		{
			_log.Info("Scan Engine: Trying to configure");

			// 1_073_741_824 bytes is 1024³, which is 1 GiB.
			var archiveScanSettings = new ArchivesSettings
			{
				IsArchiveScanEnabled = true,
				ArchiveMaxSize = 1_073_741_824, // 1GB
				ArchiveMaxCount = 0,
				ArchiveMaxRatio = 150,
				ArchiveMaxRecursion = 200
			};

			await _rtpConfigurationClient.ConfigureQuarantine(true);
			await _rtpConfigurationClient.ConfigureProtectionCloud(true);
			await _rtpConfigurationClient.ConfigureUrlCloudScan(false);
			await _rtpConfigurationClient.ConfigureScanNetworkDrives(false);
			await _rtpConfigurationClient.ConfigureBehaviorDetection(true);
			
			// These archive limits are sent after the five on/off settings above.
			await _rtpConfigurationClient.ConfigureArchiveSettings(archiveScanSettings);
			_log.Info("Scan Engine: Configured");
		}
		
		private async Task ConfigureNetProtection()
		{
			_log.Info("Net Protection: Trying to start");
			await _netProtectionClient.Start();
			_log.Info("Net Protection: Started");
		}

		private async Task ConfigureAmsi()
		{
			_log.Info("Amsi: Trying to start");
			await _amsiClient.Start();
			_log.Info("Amsi: Started");
		}
	}
}
