/*
 * Starts listening on a port and returns a disposable awaiter for the response.
 */
namespace Calvelix.Service.Features.Authentication.External.HttpListen
{
    public interface IHttpListener
    {
        IHttpResponseAwaiter StartListeningToResponseAt(int port);
    }
}
