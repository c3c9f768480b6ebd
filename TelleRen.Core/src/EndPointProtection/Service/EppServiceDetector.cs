using Calvelix.Utilities.OperatingSystem;

namespace TelleRen.Core.EndPointProtection.Service;

public class EppServiceDetector : IEppServiceDetector
{
    private readonly IWindowsServiceProvider _windowsServiceProvider;
    private readonly EppInstallerOptions _installerOptions;

    public EppServiceDetector(IWindowsServiceProvider windowsServiceProvider, EppInstallerOptions installerOptions)
    {
        _windowsServiceProvider = windowsServiceProvider;
        _installerOptions = installerOptions;
    }

    public bool ServiceExists()
    {
        // The looked-up service is disposed at once, since only whether it was found matters.
        using var service = GetMainService();
        return service is not null;
    }

    public bool IsServiceRunning()
    {
        return _windowsServiceProvider.IsServiceRunning(_installerOptions.ServiceName);
    }

    /// <summary>
    /// Returns null when no service of that name is found; the caller disposes the result.
    /// </summary>
    public IWindowsService GetMainService()
    {
        return _windowsServiceProvider.GetService(_installerOptions.ServiceName);
    }
}
