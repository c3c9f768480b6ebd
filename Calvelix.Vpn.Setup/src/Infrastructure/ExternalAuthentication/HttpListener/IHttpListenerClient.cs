/*
 * Declares an async HTTP listen on a port that replies with responseString and returns a nullable
 * string-to-string dictionary.
 */
namespace Calvelix.Infrastructure.ExternalAuthentication.HttpListener
{
    public interface IHttpListenerClient
    {
        Task<Dictionary<string, string>?> GetHttpListenerResponse(
            string requestUri,
            string responseString,
            int port,
            CancellationTokenSource? cts);
    }
}
