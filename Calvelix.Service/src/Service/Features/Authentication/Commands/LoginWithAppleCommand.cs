/*
 * Request with no fields whose handler returns an ExternalLoginResult for an Apple login.
 */
using Calvelix.Service.Features.Authentication.Commands.Results;

namespace Calvelix.Service.Features.Authentication.Commands;

public record LoginWithAppleCommand : IRequest<ExternalLoginResult>
{
    
}
