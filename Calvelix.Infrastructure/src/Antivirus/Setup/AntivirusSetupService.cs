/*
 * Reports antivirus setup state and manages the installed Windows service, which it finds by the
 * configured service name. GetSetupState checks first that the service exists and only then asks
 * the setup client for the engine's own state. The start and wait methods return quietly when the
 * service is missing, and they log failures instead of throwing.
 */
using System.ServiceProcess;
using NLog;
using Calvelix.AntivirusService.Contracts.Setup.Models;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Infrastructure.Antivirus.Setup.Models;
using Calvelix.Infrastructure.Antivirus.Setup.Options;
using Calvelix.Utilities;
using Calvelix.Utilities.OperatingSystem;

namespace Calvelix.Infrastructure.Antivirus.Setup;

public class AntivirusSetupService : IAntivirusSetupService
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    private readonly AntivirusServiceStartUpMonitorOptions _startUpMonitorOptions;
    private readonly IWindowsServiceProvider _windowsServiceProvider;
    private readonly ISetupClient _setupClient;

    public AntivirusSetupService(AntivirusServiceStartUpMonitorOptions startUpMonitorOptions, IWindowsServiceProvider windowsServiceProvider,
        ISetupClient setupClient)
    {
        _startUpMonitorOptions = startUpMonitorOptions;
        _windowsServiceProvider = windowsServiceProvider;
        _setupClient = setupClient;
    }

    public async Task<SetupState> GetSetupState()
    {
        // With no service installed the client is never queried, and the result is NotSetup.
        if (IsServiceInstallationRequired())
        {
            return SetupState.NotSetup;
        }

        // When the client gives no value, Setup is used. Every state other than the two listed
        // maps to Setup.
        var state = (await _setupClient.GetSetupState()).GetValueOrDefault(EngineSetupState.Setup);
        return state switch
        {
            EngineSetupState.NotSetup => SetupState.NotSetup,
            EngineSetupState.RepairNeeded => SetupState.SetupRepairRequired,
            _ => SetupState.Setup,
        };
    }

    public bool IsServiceInstallationRequired()
    {
        return GetAntivirusService() == null;
    }

    public void StartServiceIfRequired()
    {
        var service = GetAntivirusService();

        if (service == null)
        {
            _logger.Warn("Ignoring antivirus service start because it is missing.");
            return;
        }

        try
        {
            // Only a Stopped service is started. Any other status, such as one already running or
            // pending, is left alone.
            if (service.Status == ServiceControllerStatus.Stopped)
            {
                service.Start();
            }
        }
        catch (Exception exception)
        {
            // A start failure is logged and swallowed, so callers learn nothing from this method
            // and should check state with WaitUntilRunning.
            _logger.Error(exception, "Failed to start antivirus service.");
        }
    }

    public async Task<bool> WaitUntilRunning(TimeSpan timeout)
    {
        var service = GetAntivirusService();
        if (service == null)
        {
            _logger.Warn("Ignoring antivirus service wait because it is missing.");
            return false;
        }

        try
        {
            // The outcome depends on whether the wait throws: any exception is logged and turned
            // into false.
            await service.WaitUntilRunning(timeout);
            return true;
        }
        catch (Exception exception)
        {
            _logger.Error(exception, "AV service did not start. Wait timeouted");
            return false;
        }
    }

    /// <summary>
    /// A null result means no service with the configured name is installed.
    /// </summary>
    private IWindowsService? GetAntivirusService()
    {
        return _windowsServiceProvider.GetService(_startUpMonitorOptions.ServiceName);
    }
}
