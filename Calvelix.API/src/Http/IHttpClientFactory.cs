namespace Calvelix.API.Http;

/// <summary>
/// Builds HttpClients whose delegating handlers run in the order given: the first one sees a
/// request first and its response last.
/// </summary>
public interface IHttpClientFactory
{
    HttpClient Create(params DelegatingHandler[] handlers);

    HttpClient Create(HttpMessageHandler innerHandler, params DelegatingHandler[] handlers);

    HttpClient Create(string baseUrl, HttpMessageHandler innerHandler, params DelegatingHandler[] handlers);
}
