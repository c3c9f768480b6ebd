/*
 * Exposes two-factor authentication operations to hub callers by wrapping each argument in a
 * MediatR command and awaiting its dispatch. The hub keeps no state and checks nothing, so any
 * handling of the code or purpose is left to whatever handles each command.
 */
using MediatR;
using Calvelix.Service.Features.WebContentBlocker.Commands;
using Calvelix.ServiceContracts.WebContentBlocker.Hubs;
using Calvelix.ServiceContracts.WebContentBlocker.Models;

namespace Calvelix.Service.Features.WebContentBlocker.Hubs;

public class TwoFactorAuthenticationHub : ITwoFactorAuthenticationHub
{
    private readonly IMediator _mediator;

    public TwoFactorAuthenticationHub(IMediator mediator)
    {
        _mediator = mediator;
    }

    public async Task EnableTwoFactorAuthentication(string code)
    {
        await _mediator.Send(new EnableTwoFactorAuthenticationCommand { Code = code });
    }

    public async Task DisableTwoFactorAuthentication(string code)
    {
        await _mediator.Send(new DisableTwoFactorAuthenticationCommand { Code = code });
    }

    /// <summary>
    /// Unlike enable and disable, triggering carries no code, only a purpose value.
    /// </summary>
    public async Task TriggerTwoFactorAuthentication(TwoFactorAuthenticationRequestPurpose purpose)
    {
        await _mediator.Send(new TriggerTwoFactorAuthenticationCommand { Purpose = purpose });
    }
}
