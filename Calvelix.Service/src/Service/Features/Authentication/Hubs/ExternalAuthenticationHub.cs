using MediatR;
using Calvelix.Service.Features.Authentication.Commands;
using Calvelix.Service.Features.Authentication.Mappers;
using Calvelix.ServiceContracts.Authentication.Hubs;
using Calvelix.ServiceContracts.Authentication.Responses;

namespace Calvelix.Service.Features.Authentication.Hubs;

/// <summary>
/// Hands the external (Google, Microsoft, Apple) logins to their MediatR commands and maps each
/// result to the client's response.
/// </summary>
public class ExternalAuthenticationHub : IExternalAuthenticationHub
{
    private readonly IMediator _mediator;

    public ExternalAuthenticationHub(IMediator mediator)
    {
        _mediator = mediator;
    }

    /// <summary>
    /// Meant for a LoginWith call that is still waiting for the browser.
    /// </summary>
    public Task CancelExternalLogin()
    {
        return _mediator.Send(new CancelExternalLoginCommand());
    }

    public async Task<ExternalLoginResponse> LoginWithGoogle()
    {
        var result = await _mediator.Send(new LoginWithGoogleCommand());
        // Failures come back inside the result, and ToResponse maps them with the same fields.
        return result.ToResponse();
    }

    public async Task<ExternalLoginResponse> LoginWithMicrosoft()
    {
        var result = await _mediator.Send(new LoginWithMicrosoftCommand());
        return result.ToResponse();
    }

    public async Task<ExternalLoginResponse> LoginWithApple()
    {
        var result = await _mediator.Send(new LoginWithAppleCommand());
        return result.ToResponse();
    }

    /// <summary>
    /// registrationToken is the one a CreateAccountUserNotFound result gave the client.
    /// </summary>
    public Task CreateAccount(string registrationToken)
    {
        return _mediator.Send(new CreateAccountCommand { RegistrationToken = registrationToken });
    }
}
