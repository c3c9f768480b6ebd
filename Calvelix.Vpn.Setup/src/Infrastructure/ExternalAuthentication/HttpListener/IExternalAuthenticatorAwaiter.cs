/*
 * Declares an async wait for an external authentication round trip on a given port, which returns
 * a string.
 */
namespace Calvelix.Infrastructure.ExternalAuthentication.HttpListener
{
    public interface IExternalAuthenticatorAwaiter
    {
        Task<string> WaitForExternalAuthentication(
            string state,
            int randomPort,
            string? authorizationEndpoint,
            Dictionary<string, string> authParameters,
            string responseString,
            CancellationTokenSource? cts);
    }
}
