using Calvelix.Communication.Internal.Server.NamedPipes.Authentication.Exceptions;

namespace Calvelix.Communication.Internal.Server.NamedPipes.Authentication;

/// <summary>
/// For hosts that need no failure reports; the authenticator logs the failure and carries on either
/// way.
/// </summary>
public class EmptyAuthenticationNotifier : IAuthenticationNotifier
{
    public Task OnPipeCreationFailed(string pipeName, PipeCreationException exception) => Task.CompletedTask;

    public Task OnAuthenticationFailed(string pipeName, AuthenticationException exception) => Task.CompletedTask;
}
