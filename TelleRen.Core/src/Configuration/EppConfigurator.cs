using System.Linq;
using System.Threading.Tasks;
using Dalrotia.EndpointProtection;
using NLog;
using TelleRen.Core.Contracts.Configuration;
using TelleRen.Core.Contracts.NetProtection.Options;
using TelleRen.Core.EndPointProtection;
using TelleRen.Core.EndPointProtection.Clients;

namespace TelleRen.Core.Configuration;

/// <summary>
/// Applies the service's settings to a freshly connected engine; each step is awaited before the
/// next, and a step that throws stops the rest.
/// </summary>
public class EppConfigurator : IEngineConfigurator
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    private readonly IRealtimeProtectionConfigurationClient _realtimeProtectionConfigurationClient;
    private readonly INetProtectionConfigurationClient _netProtectionConfigurationClient;
    private readonly IAmsiClient _amsiClient;
    private readonly IFileProtectionClient _fileProtectionClient;
    private readonly EppInstallerOptions _installerOptions;
    private readonly NetProtectionOptions _netProtectionOptions;

    public EppConfigurator(
        IRealtimeProtectionConfigurationClient realtimeProtectionConfigurationClient,
        INetProtectionConfigurationClient netProtectionConfigurationClient,
        IAmsiClient amsiClient,
        IFileProtectionClient fileProtectionClient,
        EppInstallerOptions installerOptions,
        NetProtectionOptions netProtectionOptions)
    {
        _realtimeProtectionConfigurationClient = realtimeProtectionConfigurationClient;
        _netProtectionConfigurationClient = netProtectionConfigurationClient;
        _amsiClient = amsiClient;
        _fileProtectionClient = fileProtectionClient;
        _installerOptions = installerOptions;
        _netProtectionOptions = netProtectionOptions;
    }

    public async Task Configure()
    {
        _logger.Info("Scan Engine: Trying to configure");
        await _realtimeProtectionConfigurationClient.ConfigureQuarantine(true);
        await _realtimeProtectionConfigurationClient.ConfigureProtectionCloud(true);
        await _realtimeProtectionConfigurationClient.ConfigureUrlCloudScan(false);
        await _realtimeProtectionConfigurationClient.ConfigureScanNetworkDrives(false);
        await _realtimeProtectionConfigurationClient.ConfigureBehaviorDetection(true);
        // ArchiveMaxSize is 1024 × 1024 × 1024 = 1,073,741,824.
        await _realtimeProtectionConfigurationClient.ConfigureArchiveSettings(new ArchivesSettings
        {
            IsArchiveScanEnabled = true,
            ArchiveMaxSize = 1_073_741_824, // 1GB
            ArchiveMaxCount = 0,
            ArchiveMaxRatio = 150,
            ArchiveMaxRecursion = 200
        });
        _logger.Info("Scan Engine: Configured");

        // Runs after the engine settings and before AMSI starts. If it throws, AMSI is not
        // started.
        await ProtectDirectories();

        _logger.Info("Amsi: Trying to start");
        await _amsiClient.Start();
        _logger.Info("Amsi: Started");
    }

    /// <summary>
    /// Configure does not call this, so local network scanning is set only through this method.
    /// </summary>
    public async Task ConfigureNetProtection()
    {
        _logger.Info("Net Protection: Trying to configure");
        await _netProtectionConfigurationClient.ConfigureLocalNetworkScanning(_netProtectionOptions.IsLocalNetworkScanEnabled);
        _logger.Info("Net Protection: Configured");
    }

    /// <summary>
    /// The service's own directories are guarded against modification; ones already guarded are
    /// left as they are.
    /// </summary>
    private async Task ProtectDirectories()
    {
        // Read once before the loop, so a directory listed twice in the options is protected
        // twice. Matching is an exact, case-sensitive string comparison.
        var protectedPaths = await _fileProtectionClient.GetProtectedPaths();
        // A null directory list counts as empty, and null or empty entries are skipped.
        foreach (var directory in (_installerOptions.ProtectedDirectories ?? new string[0])
                     .Where(directory => !string.IsNullOrEmpty(directory) && !protectedPaths.Contains(directory)))
        {
            await _fileProtectionClient.ProtectPath(directory);
        }
    }
}
