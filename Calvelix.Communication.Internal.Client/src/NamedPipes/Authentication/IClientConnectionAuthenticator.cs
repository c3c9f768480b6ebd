/*
 * Declares the handshake contract that ServiceHubConnection runs through. Both methods take the
 * pipe options, a progress sink for stage changes, and a flag that selects the recovery timeout.
 */
namespace Calvelix.Communication.Internal.Client.NamedPipes.Authentication;

using Options;
using Calvelix.Utilities.ServiceState;
using Calvelix.Utilities.Security.InterprocessSecurity;

public interface IClientConnectionAuthenticator
{
    (IConnectionEncrypter ClientEncrypter, string AuthenticationToken) Authenticate(
        NamedPipeAuthenticationOptions options,
        IProgress<ServiceConnectionState> progress,
        bool isRecovery);

    Task<(IConnectionEncrypter ClientEncrypter, string AuthenticationToken)> AuthenticateAsync(
        NamedPipeAuthenticationOptions options,
        IProgress<ServiceConnectionState> progress,
        bool isRecovery);
}
