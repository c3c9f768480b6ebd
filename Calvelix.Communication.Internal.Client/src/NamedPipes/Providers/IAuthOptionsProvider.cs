/*
 * Supplies the pipe handshake options to ServiceHubConnection on each authentication attempt.
 */
namespace Calvelix.Communication.Internal.Client.NamedPipes.Providers;

using Options;

public interface IAuthOptionsProvider
{
    Task<NamedPipeAuthenticationOptions> GetOptions();
}
