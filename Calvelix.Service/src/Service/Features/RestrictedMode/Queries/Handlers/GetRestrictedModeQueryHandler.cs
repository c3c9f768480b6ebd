/*
 * Handles GetRestrictedModeQuery by reading the restricted-mode data from the repository and
 * mapping it to the RestrictedMode model.
 */
using MediatR;

using Calvelix.Service.Features.RestrictedMode.Models;
using Calvelix.Service.Features.RestrictedMode.Models.Mappers;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.RestrictedMode;

namespace Calvelix.Service.Features.RestrictedMode.Queries.Handlers;

public class GetRestrictedModeQueryHandler : IRequestHandler<GetRestrictedModeQuery, Models.RestrictedMode>
{
    private readonly IRestrictedModeRepository _restrictedModeRepository;

    public GetRestrictedModeQueryHandler(IRestrictedModeRepository restrictedModeRepository)
    {
        _restrictedModeRepository = restrictedModeRepository;
    }

    public async Task<Models.RestrictedMode> Handle(GetRestrictedModeQuery request, CancellationToken cancellationToken)
    {
        var data = await _restrictedModeRepository.GetRestrictedMode();

        // Unlike the available-domain query, a missing record is not passed on as null. It falls
        // back to IsNoBordersEnabled false, so callers get a non-null model.
        return data?.MapToModel() ?? new Models.RestrictedMode { IsNoBordersEnabled = false };
    }
}
