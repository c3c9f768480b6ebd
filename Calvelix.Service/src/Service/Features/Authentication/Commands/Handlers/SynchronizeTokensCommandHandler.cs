/*
 * Saves the auth and renew tokens from the request only when the repository has no renew token
 * yet. This handler therefore never overwrites an existing pair.
 */
using MediatR;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.Authentication;

namespace Calvelix.Service.Features.Authentication.Commands.Handlers;

public record SynchronizeTokensCommandHandler
    : IRequestHandler<SynchronizeTokensCommand>
{
    private static readonly NLog.ILogger _logger = NLog.LogManager.GetCurrentClassLogger();
    private readonly IAuthenticationDataRepository _authDataRepository;

    public SynchronizeTokensCommandHandler(IAuthenticationDataRepository authDataRepository)
    {
        _authDataRepository = authDataRepository;
    }

    public async Task Handle(SynchronizeTokensCommand request, CancellationToken cancellationToken)
    {
        // Only the renew token is checked. If one is present, the update is skipped even when the
        // stored auth token differs from the request's.
        var renewToken = await _authDataRepository.GetRenewToken();

        if (renewToken is not null)
        {
            _logger.Info("Skipping tokens sync, renew token alread exists");
            return;
        }

        _logger.Info("Saving renew token");
        await _authDataRepository.UpdateTokens(request.AuthToken, request.RenewToken);
    }
}
