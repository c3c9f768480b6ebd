/*
 * A disposable awaiter that waits for a response, replies with the given text and returns a
 * string.
 */
namespace Calvelix.Service.Features.Authentication.External.HttpListen
{
    public interface IHttpResponseAwaiter : IDisposable
    {
        Task<string> WaitAndRespondWith(string respondWith, CancellationToken token);
    }
}
