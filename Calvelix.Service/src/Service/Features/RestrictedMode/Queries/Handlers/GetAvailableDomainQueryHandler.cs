/*
 * Handles GetAvailableDomainQuery by reading the available domain from the repository and mapping
 * it to the AvailableDomain model.
 */
using MediatR;

using Calvelix.Service.Features.RestrictedMode.Models;
using Calvelix.Service.Features.RestrictedMode.Models.Mappers;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.AvailableDomain;

namespace Calvelix.Service.Features.RestrictedMode.Queries.Handlers;

public class GetAvailableDomainQueryHandler : IRequestHandler<GetAvailableDomainQuery, AvailableDomain>
{
    private readonly IAvailableDomainRepository _availableDomainRepository;

    public GetAvailableDomainQueryHandler(IAvailableDomainRepository availableDomainRepository)
    {
        _availableDomainRepository = availableDomainRepository;
    }

    public async Task<AvailableDomain?> Handle(GetAvailableDomainQuery request, CancellationToken cancellationToken)
    {
        var data = await _availableDomainRepository.GetAvailableDomain();

        // If the repository returns null, null is returned rather than a default model, so callers
        // must handle the case where no domain is set.
        return data?.MapToModel();
    }
}
