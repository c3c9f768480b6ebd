/*
 * Logs the user out in three awaited steps: it deletes the WireGuard key pair, then the service
 * credentials, and then calls the user login service's Logout.
 */
using MediatR;
using Calvelix.Service.Features.Authentication.Services;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.ServiceCredentials;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WireGuard;

namespace Calvelix.Service.Features.Authentication.Commands.Handlers;

public class LogoutCommandHandler(
    IWireGuardKeysRepository wgKeysRepository,
    IServiceCredentialsRepository serviceCredentialsRepository,
    IUserLoginService userLoginService) : IRequestHandler<LogoutCommand>
{
    private readonly IUserLoginService _userLoginService = userLoginService;
    private readonly IServiceCredentialsRepository _serviceCredentialsRepository = serviceCredentialsRepository;
    private readonly IWireGuardKeysRepository _wgKeysRepository = wgKeysRepository;

    /// <summary>
    /// The steps run in sequence, so if one throws the later ones are skipped; e.g. a failed key
    /// deletion leaves the credentials and the login in place.
    /// </summary>
    public async Task Handle(LogoutCommand request, CancellationToken cancellationToken)
    {
        await _wgKeysRepository.DeleteKeyPair();
        await _serviceCredentialsRepository.DeleteServiceCredentials();
        await _userLoginService.Logout();
    }
}
