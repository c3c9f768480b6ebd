/*
 * Declares a client-side authenticator that takes NamedPipeAuthenticationOptions and returns a
 * pair of an IConnectionEncrypter and a token string. It comes in a blocking form and a Task-based
 * form, and both return the same tuple shape.
 */
using Calvelix.Infrastructure.Communication.NamedPipes.Options;
using Calvelix.Utilities.Security.InterprocessSecurity;

namespace Calvelix.Infrastructure.Communication.NamedPipes.Authentication;

public interface IClientConnectionAuthenticator
{
    (IConnectionEncrypter connectionEncrypter, string token) Authenticate(NamedPipeAuthenticationOptions options);
    Task<(IConnectionEncrypter connectionEncrypter, string token)> AuthenticateAsync(NamedPipeAuthenticationOptions options);
}
