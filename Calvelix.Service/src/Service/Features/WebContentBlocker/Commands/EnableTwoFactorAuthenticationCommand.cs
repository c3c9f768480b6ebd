/*
 * MediatR request with no response value, carrying a required code for enabling two-factor
 * authentication.
 */
using MediatR;

namespace Calvelix.Service.Features.WebContentBlocker.Commands
{
    public record EnableTwoFactorAuthenticationCommand : IRequest
    {
        public required string Code { get; init; }
    }
}
