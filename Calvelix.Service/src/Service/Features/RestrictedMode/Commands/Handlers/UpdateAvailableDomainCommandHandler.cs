/*
 * Handles UpdateAvailableDomainCommand by copying its Url, HostName and IsProxy into an
 * AvailableDomainData and passing that to the repository's UpdateAvailableDomain.
 */
using MediatR;

using Calvelix.Vpn.Infrastructure.Persistence.Contracts.AvailableDomain;

namespace Calvelix.Service.Features.RestrictedMode.Commands.Handlers;

public class UpdateAvailableDomainCommandHandler : IRequestHandler<UpdateAvailableDomainCommand>
{
    private readonly IAvailableDomainRepository _availableDomainRepository;

    public UpdateAvailableDomainCommandHandler(IAvailableDomainRepository availableDomainRepository)
    {
        _availableDomainRepository = availableDomainRepository;
    }

    public async Task Handle(UpdateAvailableDomainCommand request, CancellationToken cancellationToken)
    {
        // Nothing is validated here; the command's values go to the repository as they are.
        await _availableDomainRepository.UpdateAvailableDomain(new AvailableDomainData
        {
            HostName = request.HostName,
            IsProxy = request.IsProxy,
            Url = request.Url
        });
    }
}
