/*
 * Handles TurnOnAllProtectionsCommand by calling the protection status updater to turn protections
 * on.
 */
using MediatR;

using Calvelix.AntivirusService.Features.ProtectionStatus.Updaters;

namespace Calvelix.AntivirusService.Features.ProtectionStatus.Commands.Handlers;

public class ProtectionStatusCommandHandler : IRequestHandler<TurnOnAllProtectionsCommand>
{
    private readonly IProtectionStatusUpdater _protectionStatusUpdater;

    public ProtectionStatusCommandHandler(IProtectionStatusUpdater protectionStatusUpdater)
    {
        _protectionStatusUpdater = protectionStatusUpdater;
    }

    public Task Handle(TurnOnAllProtectionsCommand request, CancellationToken cancellationToken)
    {
        // Nothing from this call is awaited, so the returned task completes as soon as
        // TurnOnProtections returns.
        _protectionStatusUpdater.TurnOnProtections();
        return Task.CompletedTask;
    }
}
