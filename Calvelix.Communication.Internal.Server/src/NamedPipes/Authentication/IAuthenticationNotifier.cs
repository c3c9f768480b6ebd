using Calvelix.Communication.Internal.Server.NamedPipes.Authentication.Exceptions;

namespace Calvelix.Communication.Internal.Server.NamedPipes.Authentication;

/// <summary>
/// Told of the failures of the pipe authenticator, which logs them and carries on.
/// </summary>
public interface IAuthenticationNotifier
{
    Task OnPipeCreationFailed(string pipeName, PipeCreationException exception);

    Task OnAuthenticationFailed(string pipeName, AuthenticationException exception);
}
