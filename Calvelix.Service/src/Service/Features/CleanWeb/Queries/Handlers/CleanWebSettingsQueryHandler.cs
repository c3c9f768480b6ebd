/*
 * Answers CleanWebEnabledQuery by loading the stored clean-web data from the injected repository
 * and returning its enabled flag.
 */
using MediatR;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.CleanWeb;

namespace Calvelix.Service.Features.CleanWeb.Queries.Handlers;

public class CleanWebSettingsQueryHandler : IRequestHandler<CleanWebEnabledQuery, bool>
{
    private readonly ICleanWebRepository _settingsRepository;

    public CleanWebSettingsQueryHandler(ICleanWebRepository settingsRepository)
    {
        _settingsRepository = settingsRepository;
    }

    public async Task<bool> Handle(CleanWebEnabledQuery request, CancellationToken cancellationToken)
    {
        var cleanWebData = await _settingsRepository.GetCleanWebData();
        // Only the flag leaves this handler, and any other fields of the loaded data are dropped.
        return cleanWebData.IsCleanWebEnabled;
    }
}
