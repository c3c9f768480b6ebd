/*
 * Forwards the three two-factor authentication commands to the hub client, with one Handle method
 * per command. Enable and disable pass the request code unchanged, while trigger first maps the
 * request purpose to the external type.
 */
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Calvelix.Features.WebContentBlocker.Mappers;
using Calvelix.Infrastructure.Features.WebContentBlocker.Clients;

namespace Calvelix.Features.WebContentBlocker.Commands.Handlers;

public class TwoFactorAuthenticationCommandsHandler :
    IRequestHandler<TriggerTwoFactorAuthenticationCommand>,
    IRequestHandler<EnableTwoFactorAuthenticationCommand>,
    IRequestHandler<DisableTwoFactorAuthenticationCommand>
{
    private readonly ITwoFactorAuthenticationHubClient _twoFactorAuthenticatorClient;

    public TwoFactorAuthenticationCommandsHandler(ITwoFactorAuthenticationHubClient twoFactorAuthenticatorClient)
    {
        _twoFactorAuthenticatorClient = twoFactorAuthenticatorClient;

    }
    public async Task Handle(DisableTwoFactorAuthenticationCommand request, CancellationToken cancellationToken)
    {
        await _twoFactorAuthenticatorClient.DisableTwoFactorAuthentication(request.Code);
    }

    public async Task Handle(EnableTwoFactorAuthenticationCommand request, CancellationToken cancellationToken)
    {
        await _twoFactorAuthenticatorClient.EnableTwoFactorAuthentication(request.Code);
    }

    public async Task Handle(TriggerTwoFactorAuthenticationCommand request, CancellationToken cancellationToken)
    {
        // ToExternal converts the purpose into the form the hub client takes. As in the other two
        // handlers, the cancellation token is not passed on.
        await _twoFactorAuthenticatorClient.TriggerTwoFactorAuthentication(request.Purpose.ToExternal());
    }
}
