/*
 * Declares one cancellable wait that takes an expected state, a port, a request URI and reply
 * text, and yields a string.
 */
namespace Calvelix.Service.Features.Authentication.External.Awaiters
{
    public interface IExternalAuthenticatorAwaiter
    {
        Task<string> WaitForExternalAuthentication(
            string expectedState,
            int port,
            string authRequestUri,
            string responseContent,
            CancellationToken token);
    }
}
