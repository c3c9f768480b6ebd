/*
 * Handles two MediatR license commands. A failure command only publishes LicenseUpdateFailed. An
 * update command copies the license file into the service directory, waits for the current update
 * to finish plus a configured delay, installs the copy and saves the license type. Any exception
 * in those steps is logged and turned into LicenseUpdateFailed. On success, LicenseUpdated is
 * published with the requested type.
 */
using MediatR;
using NLog;
using TelleRen.Core.Contracts.License;
using TelleRen.Persistence.Contracts.Settings;
using Calvelix.AntivirusService.Features.License.Events;
using Calvelix.AntivirusService.Features.License.Mappers;
using Calvelix.AntivirusService.Features.License.Options;
using Calvelix.AntivirusService.Features.Update.Managers;
using Calvelix.AntivirusService.HostingEnvironment.Options;
using Calvelix.Messaging;
using Calvelix.Utilities.FileSystem;

namespace Calvelix.AntivirusService.Features.License.Commands.Handlers;

public class LicenseUpdateCommandsHandler : IRequestHandler<UpdateLicenseCommand>, IRequestHandler<FailLicenseUpdateCommand>
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    private readonly IAntivirusLicenseManager _licenseManager;
    private readonly IAntivirusSettingsRepository _settingsRepository;
    private readonly IFileSystemService _fileSystemService;
    private readonly IEventAggregator _eventAggregator;
    private readonly IUpdateManager _updateManager;
    private readonly ServiceOptions _serviceOptions;
    private readonly AntivirusLicenseOptions _licenseOptions;

    public LicenseUpdateCommandsHandler(
        IFileSystemService fileSystemService,
        IAntivirusLicenseManager licenseManager,
        IAntivirusSettingsRepository settingsRepository,
        IEventAggregator eventAggregator,
        IUpdateManager updateManager,
        ServiceOptions serviceOptions,
        AntivirusLicenseOptions licenseOptions)
    {
        _fileSystemService = fileSystemService;
        _licenseManager = licenseManager;
        _settingsRepository = settingsRepository;
        _eventAggregator = eventAggregator;
        _updateManager = updateManager;
        _serviceOptions = serviceOptions;
        _licenseOptions = licenseOptions;
    }

    public async Task Handle(FailLicenseUpdateCommand request, CancellationToken cancellationToken)
    {
        await NotifyLicenseUpdateFailed();
    }

    public async Task Handle(UpdateLicenseCommand request, CancellationToken cancellationToken)
    {
        try
        {
            // The license manager is given the copy in the service directory, not the caller's
            // path, so this code does not read the source file after this step.
            string copiedLicensePath = _fileSystemService.CopyToDirectory(request.LicensePath, _serviceOptions.ServiceDirectory);

            var currentUpdate = _updateManager.GetCurrentUpdate();
            // The license change waits for the current update to finish, then for the delay taken
            // from the license options.
            await currentUpdate.WaitUntilFinishedWithDelay(_licenseOptions.DelayAfterUpdate);

            await _licenseManager.UpdateLicense(copiedLicensePath);

            // The type is saved only after UpdateLicense succeeds, so a failed install leaves the
            // stored type unchanged.
            await _settingsRepository.SaveCurrentLicenseType(request.LicenseType.ToPersistence());
        }
        catch (Exception e)
        {
            _logger.Error(e, "License update failed");
            await NotifyLicenseUpdateFailed();
            // Returning here means a failed command never also publishes LicenseUpdated.
            return;
        }

        // This call sits outside the try, so an exception while publishing success is not reported
        // as a failed update.
        await NotifyLicenseUpdated(request.LicenseType);
    }

    private async Task NotifyLicenseUpdated(Contracts.License.Models.LicenseType licenseType)
    {
        await _eventAggregator.PublishAsync(new LicenseUpdated { LicenseType = licenseType });
    }

    private async Task NotifyLicenseUpdateFailed()
    {
        await _eventAggregator.PublishAsync(new LicenseUpdateFailed());
    }
}
