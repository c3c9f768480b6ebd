/*
 * Handles UpdateRestrictedModeCommand by passing its no-borders flag to the repository's
 * UpdateRestrictedMode.
 */
using MediatR;

using Calvelix.Vpn.Infrastructure.Persistence.Contracts.RestrictedMode;

namespace Calvelix.Service.Features.RestrictedMode.Commands.Handlers;

public class UpdateRestrictedModeCommandHandler : IRequestHandler<UpdateRestrictedModeCommand>
{
    private readonly IRestrictedModeRepository _restrictedModeRepository;

    public UpdateRestrictedModeCommandHandler(IRestrictedModeRepository restrictedModeRepository)
    {
        _restrictedModeRepository = restrictedModeRepository;
    }

    public async Task Handle(UpdateRestrictedModeCommand request, CancellationToken cancellationToken)
    {
        // Only IsNoBordersEnabled is set, so any other members of RestrictedModeData keep their
        // default values.
        await _restrictedModeRepository.UpdateRestrictedMode(new RestrictedModeData
        {
            IsNoBordersEnabled = request.IsNoBordersEnabled
        });
    }
}
