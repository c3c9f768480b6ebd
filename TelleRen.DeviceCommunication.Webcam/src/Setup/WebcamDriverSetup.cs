using Microsoft.Win32;
using NLog;
using TelleRen.DeviceCommunication.Webcam.Driver;
using Calvelix.Utilities.FileSystem;
using Calvelix.Utilities.OperatingSystem;
using Calvelix.Utilities.Registries;

namespace TelleRen.DeviceCommunication.Webcam.Setup;

/// <summary>
/// The driver is a class upper filter: it is listed in the UpperFilters value of the camera and
/// imaging device class keys, and installed or removed through its INF package.
/// </summary>
public class WebcamDriverSetup : IWebcamDriverSetup
{
    private const string UpperFiltersValueName = "UpperFilters";

    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    private static readonly string[] DeviceClassRegistryPaths =
        [DriverConstants.CameraRegistryPath, DriverConstants.ImageRegistryPath];

    private readonly DriverSetupOptions _options;
    private readonly IDriverSetupControl _driverSetupControl;
    private readonly IRegistryProvider _registryProvider;
    private readonly IDriverProvider _driverProvider;
    private readonly IFileSystemService _fileSystemService;

    public WebcamDriverSetup(
        DriverSetupOptions options,
        IDriverSetupControl driverSetupControl,
        IRegistryProvider registryProvider,
        IDriverProvider driverProvider,
        IFileSystemService fileSystemService)
    {
        _options = options;
        _driverSetupControl = driverSetupControl;
        _registryProvider = registryProvider;
        _driverProvider = driverProvider;
        _fileSystemService = fileSystemService;
    }

    /// <summary>
    /// A failed lookup counts as not installed.
    /// </summary>
    public bool IsInstalled()
    {
        var result = _driverProvider.DriverExists(DriverConstants.DriverName);
        return result.IsSuccess && result.Value;
    }

    public bool Install()
    {
        if (!EnsureDriverInfExists() || !_driverSetupControl.InstallDriver(_options.DriverInfPath, EDiInstallDriverFlag.None))
        {
            return false;
        }

        AddToRegistries();
        return true;
    }

    /// <summary>
    /// Forces the package of the given INF over the installed one; the filter registration stays
    /// as it is.
    /// </summary>
    public bool Update()
    {
        return EnsureDriverInfExists() && _driverSetupControl.InstallDriver(_options.DriverInfPath, EDiInstallDriverFlag.ForceInf);
    }

    /// <summary>
    /// The filter registration is removed first, so no device loads the driver while its package
    /// goes away.
    /// </summary>
    public bool Uninstall()
    {
        if (!EnsureDriverInfExists())
        {
            return false;
        }

        RemoveFromRegistries();
        return _driverSetupControl.UninstallDriver(_options.DriverInfPath, EDiUninstallDriverFlag.None);
    }

    public void AddToRegistries()
    {
        foreach (var classRegistryPath in DeviceClassRegistryPaths)
        {
            UpdateUpperFilters(classRegistryPath, filters => filters.Contains(DriverConstants.DriverName, StringComparer.OrdinalIgnoreCase)
                ? filters
                : [.. filters, DriverConstants.DriverName]);
        }
    }

    public void RemoveFromRegistries()
    {
        foreach (var classRegistryPath in DeviceClassRegistryPaths)
        {
            UpdateUpperFilters(classRegistryPath, filters => filters
                .Where(f => !string.Equals(f, DriverConstants.DriverName, StringComparison.OrdinalIgnoreCase))
                .ToArray());
        }
    }

    /// <summary>
    /// Other filters in the value keep their order; the value is written only when it changes and
    /// is deleted when no filter is left.
    /// </summary>
    private void UpdateUpperFilters(string classRegistryPath, Func<string[], string[]> update)
    {
        using var localMachine = _registryProvider.LocalMachine();
        using var classKey = localMachine.OpenSubRegistry(classRegistryPath, writable: true);
        if (classKey is null)
        {
            _logger.Warn($"Device class key {classRegistryPath} not found");
            return;
        }

        var filters = classKey.GetValue(UpperFiltersValueName) as string[] ?? [];
        var updatedFilters = update(filters);
        if (updatedFilters.SequenceEqual(filters))
        {
            return;
        }

        if (updatedFilters.Length == 0)
        {
            classKey.DeleteValue(UpperFiltersValueName);
        }
        else
        {
            var result = classKey.SetValue(UpperFiltersValueName, updatedFilters, RegistryValueKind.MultiString);
            if (result.IsFailed)
            {
                throw new InvalidOperationException($"Failed to write {UpperFiltersValueName} of {classRegistryPath}: {string.Join(", ", result.Errors)}");
            }
        }

        _logger.Info($"{UpperFiltersValueName} of {classRegistryPath}: {string.Join(",", updatedFilters)}");
    }

    private bool EnsureDriverInfExists()
    {
        if (_fileSystemService.FileExists(_options.DriverInfPath))
        {
            return true;
        }

        _logger.Warn($"Driver inf file is missing at: {_options.DriverInfPath}");
        return false;
    }
}
