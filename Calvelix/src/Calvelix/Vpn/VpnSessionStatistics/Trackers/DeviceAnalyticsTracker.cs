/*
 * Records hardware and operating-system details for an analytics session once the base tracker
 * reports that the session has started. HandleSessionStart reads the brand and model, OS version,
 * CPU, system drive, RAM and physical adapters from injected providers. It then writes them all in
 * one UpdateSessionAnalytics call keyed by the started session's id. Only the brand and model
 * lookup is wrapped in a catch, so if it fails the other values are still stored, with empty
 * strings for brand and model.
 */
using Calvelix.Infrastructure.System.Providers;
using Calvelix.Persistence.Contracts.VpnSessionAnalytics;
using Calvelix.Utilities.Device;
using Calvelix.Utilities.OperatingSystem;
using Calvelix.Vpn.VpnSessionStatistics.Messages;
using System.Threading.Tasks;

namespace Calvelix.Vpn.VpnSessionStatistics.Trackers;

public class DeviceAnalyticsTracker : AnalyticsTracker
{
    private readonly IDeviceService _deviceService;
    private readonly IWindowsVersionProvider _windowsVersionProvider;
    private readonly ICpuInfoProvider _cpuInfoProvider;
    private readonly IAdapterInfoProvider _adapterInfoProvider;
    private readonly IRamInfoProvider _ramInfoProvider;
    private readonly ISystemDriveInfoProvider _systemDriveInfoProvider;

    public DeviceAnalyticsTracker(
        IVpnSessionAnalyticsRepository vpnStatisticsRepository,
        ISessionAnalyticsTracker sessionAnalyticsTracker,
        IDeviceService deviceService,
        IWindowsVersionProvider windowsVersionProvider,
        ICpuInfoProvider cpuInfoProvider,
        IAdapterInfoProvider adapterInfoProvider,
        IRamInfoProvider ramInfoProvider,
        ISystemDriveInfoProvider systemDriveInfoProvider)
        : base(vpnStatisticsRepository, sessionAnalyticsTracker)
    {
        _deviceService = deviceService;
        _windowsVersionProvider = windowsVersionProvider;
        _cpuInfoProvider = cpuInfoProvider;
        _adapterInfoProvider = adapterInfoProvider;
        _ramInfoProvider = ramInfoProvider;
        _systemDriveInfoProvider = systemDriveInfoProvider;
    }

    protected override async Task HandleSessionStart(AnalyticsSessionStarted message)
    {
        (string brand, string model) = GetDeviceInfoSafely();
        var windowsVersion = _windowsVersionProvider.GetVersion();
        var cpu = _cpuInfoProvider.GetCpuModel();
        var systemDrive = _systemDriveInfoProvider.GetSystemDriveModel();
        long ram = _ramInfoProvider.GetTotalPhysicalRamMegabytes();
        var adapters = _adapterInfoProvider.GetPhysicalAdapterModels();

        await UpdateSessionAnalytics(message.SessionId, a =>
        {
            a.DeviceBrand = brand;
            a.DeviceModel = model;
            a.DeviceOsVersion = windowsVersion.ToString();
            // RAM is given in megabytes, and the CPU, drive and adapter details go into a separate
            // debug-data object instead of top-level fields.
            a.DeviceDebugData = new DeviceDebugData()
            {
                DeviceSystemDriveModel = systemDrive,
                DeviceRamMegabytes = ram,
                DeviceCpu = cpu,
                DeviceNetworkAdapters = adapters
            };
        });
    }

    /// <summary>
    /// Catches any exception from the device service and returns two empty strings, so
    /// session-start tracking goes on when brand and model can't be read.
    /// </summary>
    private (string Brand, string Model) GetDeviceInfoSafely()
    {
        try
        {
            var deviceInfo = _deviceService.GetDeviceInfo();
            return (deviceInfo.Item1, deviceInfo.Item2);
        }
        catch
        {
            return (string.Empty, string.Empty);
        }
    }
}
