/*
 * Asks the two-factor handler to start a code challenge for the given purpose.
 */
using MediatR;
using Calvelix.ServiceContracts.WebContentBlocker.Models;

namespace Calvelix.Service.Features.WebContentBlocker.Commands;

public record TriggerTwoFactorAuthenticationCommand : IRequest
{
  public required TwoFactorAuthenticationRequestPurpose Purpose { get; init; }
}
