/*
 * Answers a MediatR query for whether external devices should be included in scans. It reads the
 * stored setting from the scan settings repository and returns it in the contract model. The
 * handler uses neither the request's contents nor the cancellation token.
 */
using System.Threading.Tasks;
using MediatR;
using TelleRen.Persistence.Contracts.ExternalDevices;
using Calvelix.AntivirusService.Contracts.ExternalDevices.Models;

namespace Calvelix.AntivirusService.Features.ExternalDevices.Queries.Handlers;

public class IncludeExternalDevicesToScanQueryHandler :
    IRequestHandler<IncludeExternalDeviceToScanStatusQuery, IncludeExternalDeviceToScanStatus>
{
    private readonly IExternalDeviceScanSettingsRepository _settingsRepository;

    public IncludeExternalDevicesToScanQueryHandler(IExternalDeviceScanSettingsRepository settingsRepository)
    {
        _settingsRepository = settingsRepository;
    }

    public async Task<IncludeExternalDeviceToScanStatus> Handle(IncludeExternalDeviceToScanStatusQuery request,
        CancellationToken cancellationToken)
    {
        // The persisted value is passed through as ShouldInclude with no default or change
        // applied.
        bool shouldIncludeExternalDevicesToScan = await _settingsRepository.ShouldIncludeExternalDevicesToScan();
        return new IncludeExternalDeviceToScanStatus
        {
            ShouldInclude = shouldIncludeExternalDevicesToScan
        };
    }
}
