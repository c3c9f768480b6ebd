/*
 * MediatR request with no response value, carrying a required code for disabling two-factor
 * authentication.
 */
using MediatR;

namespace Calvelix.Service.Features.WebContentBlocker.Commands
{
    public record DisableTwoFactorAuthenticationCommand : IRequest
    {
        public required string Code { get; init; }
    }
}
