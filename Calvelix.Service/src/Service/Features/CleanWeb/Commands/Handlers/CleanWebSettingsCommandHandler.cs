/*
 * Saves the clean-web on/off flag. MediatR routes each UpdateCleanWebEnabledCommand here, and the
 * handler passes its flag straight to the repository injected through the constructor. The command
 * returns no value, so the sender learns only that the save finished or threw.
 */
using MediatR;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.CleanWeb;

namespace Calvelix.Service.Features.CleanWeb.Commands.Handlers;

public class CleanWebSettingsCommandHandler : IRequestHandler<UpdateCleanWebEnabledCommand>
{
    private readonly ICleanWebRepository _settingsRepository;

    public CleanWebSettingsCommandHandler(ICleanWebRepository settingsRepository)
    {
        _settingsRepository = settingsRepository;
    }

    public async Task Handle(UpdateCleanWebEnabledCommand request, CancellationToken cancellationToken)
    {
        await _settingsRepository.SaveCleanWebState(request.IsCleanWebEnabled);
    }
}
