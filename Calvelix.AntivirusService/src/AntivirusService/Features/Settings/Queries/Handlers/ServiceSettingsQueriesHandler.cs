/*
 * Answers two MediatR queries by reading the stored service settings on every call and returning a
 * single property from them.
 */
using MediatR;
using TelleRen.Persistence.Contracts.Settings;

namespace Calvelix.AntivirusService.Features.Settings.Queries.Handlers;

public class ServiceSettingsQueriesHandler : IRequestHandler<CurrentVersionFirstStartTimeQuery, DateTime?>,
    IRequestHandler<IsNewAntivirusServiceQuery, bool>
{
    private readonly IServiceSettingsRepository _serviceSettingsRepository;

    public ServiceSettingsQueriesHandler(IServiceSettingsRepository serviceSettingsRepository)
    {
        _serviceSettingsRepository = serviceSettingsRepository;
    }

    public async Task<DateTime?> Handle(CurrentVersionFirstStartTimeQuery request, CancellationToken cancellationToken)
    {
        // The result is dereferenced unchecked, so the settings row must exist;
        // ServiceSettingsManager creates it while handling ServiceStarted.
        var serviceSettings = await _serviceSettingsRepository.GetServiceSettings();
        return serviceSettings.CurrentVersionFirstStartTime;
    }

    public async Task<bool> Handle(IsNewAntivirusServiceQuery request, CancellationToken cancellationToken)
    {
        var serviceSettings = await _serviceSettingsRepository.GetServiceSettings();
        return serviceSettings.IsNewService;
    }
}
