/*
 * Shared base for the API clients: it holds the HttpClient they send through and gives them
 * helpers that turn failed calls into exceptions.
 */
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Calvelix.API.Http;

namespace Calvelix.API;

public abstract class ApiClientBase
{
    /// <summary>
    /// Runs once, before the first client of any subclass is built, and sets TLS 1.2 for the whole
    /// process.
    /// </summary>
    static ApiClientBase()
    {
        ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
    }

    protected ApiClientBase(HttpClient httpClient)
    {
        HttpClient = httpClient;
    }

    protected HttpClient HttpClient { get; }

    protected async Task PostAndEnsureSuccess<T>(string uri, T request)
    {
        var response = await HttpClient.PostFromJsonEncodedContentAsync(uri, request, CancellationToken.None);
        response.EnsureSuccessStatusCode();
    }

    /// <summary>
    /// Throws for a null body only; a present but empty object passes.
    /// </summary>
    protected static void EnsureContentReturned<T>(T response)
    {
        if (response == null)
        {
            throw new HttpRequestException("Server did not send response body");
        }
    }
}
