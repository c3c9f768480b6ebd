/*
 * Carries out install, uninstall and update of a webcam protection driver as MediatR commands.
 * Each handler first checks that the driver INF file from options exists and then calls the driver
 * setup service. Any exception is logged and rethrown to the caller. An update is skipped when the
 * driver is not installed. All webcams are restarted only when the update reports true, and a
 * failed restart is logged without failing the update. The handlers run synchronously and return a
 * completed task.
 */
using MediatR;
using NLog;
using TelleRen.DeviceCommunication.Webcam.Management;
using TelleRen.DeviceCommunication.Webcam.Setup;
using Calvelix.Utilities.FileSystem;

namespace TelleRen.Setup.Commands.Handlers;

public class WebcamProtectionSetupCommandsHandler : IRequestHandler<UninstallWebcamProtectionCommand>,
    IRequestHandler<UpdateWebcamProtectionCommand>,
    IRequestHandler<InstallWebcamProtectionCommand>
{
    private readonly IWebcamDriverSetup _webcamDriverSetup;
    private readonly IWebcamDeviceManager _webcamDeviceManager;
    private readonly DriverSetupOptions _options;
    private readonly IFileSystemService _fileSystemService;
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    public WebcamProtectionSetupCommandsHandler(IWebcamDriverSetup webcamDriverSetup,
        IWebcamDeviceManager webcamDeviceManager, IFileSystemService fileSystemService, DriverSetupOptions options)
    {
        _webcamDriverSetup = webcamDriverSetup;
        _webcamDeviceManager = webcamDeviceManager;
        _options = options;
        _fileSystemService = fileSystemService;
    }

    public Task Handle(InstallWebcamProtectionCommand request, CancellationToken cancellationToken)
    {
        try
        {
            _logger.Info($"Webcam driver installation started");

            // The INF check runs first, so a missing file stops the command before the driver
            // setup service is called.
            EnsureDriverInfExists(_options.DriverInfPath);
            _webcamDriverSetup.Install();

            return Task.CompletedTask;
        }
        catch (Exception e)
        {
            _logger.Error(e, "Installation failed");
            // A bare throw rethrows the same exception after logging and keeps its original stack
            // trace.
            throw;
        }
    }

    public Task Handle(UninstallWebcamProtectionCommand request, CancellationToken cancellationToken)
    {
        try
        {
            _logger.Info($"Webcam driver uninstallation started");

            EnsureDriverInfExists(_options.DriverInfPath);
            _webcamDriverSetup.Uninstall();

            return Task.CompletedTask;
        }
        catch (Exception e)
        {
            _logger.Error(e, "Uninstallation failed");
            throw;
        }
    }

    public Task Handle(UpdateWebcamProtectionCommand request, CancellationToken cancellationToken)
    {
        try
        {
            EnsureDriverInfExists(_options.DriverInfPath);

            // An update of a driver that is not installed is not an error; the command ends
            // normally without calling Update.
            if (!_webcamDriverSetup.IsInstalled())
            {
                _logger.Info($"Finished updating driver, will not update because not installed");
                return Task.CompletedTask;
            }

            var updateResult = _webcamDriverSetup.Update();

            _logger.Info($"Finished updating driver, result: {updateResult}");

            // If Update returns false, no restart happens, so webcams already in use are left as
            // they are.
            if (updateResult)
            {
                RestartWebcamDevices();
            }

            return Task.CompletedTask;
        }
        catch (Exception e)
        {
            _logger.Error(e, "Update failed");
            throw;
        }
    }

    private void RestartWebcamDevices()
    {
        // Restart errors are caught here, so after a successful driver update the command still
        // completes normally.
        try
        {
            var restartResult = _webcamDeviceManager.RestartAllWebcams();
            _logger.Info($"Finished restarting webcam devices, result: {restartResult}");
        }
        catch (Exception e)
        {
            _logger.Error(e, "Failed to restart webcam devices");
        }
    }

    private void EnsureDriverInfExists(string driverInfPath)
    {
        if (!_fileSystemService.FileExists(driverInfPath))
        {
            // This exception is caught by the calling handler's catch block, which logs it and
            // then rethrows it.
            throw new ArgumentException("Driver inf file is missing at: " + driverInfPath);
        }
    }
}
