/*
 * Authenticates a named-pipe client from the given options, in a blocking form and an asynchronous
 * form. Both return a tuple that pairs an encrypter for the connection with a string.
 */
using System.Threading.Tasks;
using Calvelix.Infrastructure.Communication.NamedPipes.Options;
using Calvelix.Utilities.Security.InterprocessSecurity;

namespace Calvelix.Infrastructure.Communication.NamedPipes.Authentication
{
    public interface IClientConnectionAuthenticator
    {
        (IConnectionEncrypter, string) Authenticate(NamedPipeAuthenticationOptions options);

        Task<(IConnectionEncrypter, string)> AuthenticateAsync(NamedPipeAuthenticationOptions options);
    }
}
