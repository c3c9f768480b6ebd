using System.Net;
using Calvelix.API.Options;

namespace Calvelix.API.Http;

/// <summary>
/// Chains the handlers in the order given in front of the inner handler. Clients built through
/// the interface route their traffic through the proxy that HttpClientOptions names, when it is on.
/// </summary>
public class HttpClientFactory : IHttpClientFactory
{
    private readonly HttpClientOptions _options;

    public HttpClientFactory(HttpClientOptions options)
    {
        _options = options;
    }

    private static HttpClient Build(string baseUrl, HttpMessageHandler innerHandler, DelegatingHandler[] handlers)
    {
        var client = new HttpClient(CreatePipeline(innerHandler, handlers));
        if (!string.IsNullOrEmpty(baseUrl))
        {
            client.BaseAddress = new Uri(baseUrl);
        }

        return client;
    }

    /// <summary>
    /// The default inner handler carries no client certificate. The proxy is still applied when it
    /// is enabled.
    /// </summary>
    HttpClient IHttpClientFactory.Create(params DelegatingHandler[] handlers) =>
        Build(null, ApplyProxy(new HttpClientHandler()), handlers);

    HttpClient IHttpClientFactory.Create(HttpMessageHandler innerHandler, params DelegatingHandler[] handlers) =>
        Build(null, ApplyProxy(innerHandler), handlers);

    HttpClient IHttpClientFactory.Create(string baseUrl, HttpMessageHandler innerHandler, params DelegatingHandler[] handlers) =>
        Build(baseUrl, ApplyProxy(innerHandler), handlers);

    private static HttpMessageHandler CreatePipeline(HttpMessageHandler innerHandler, IReadOnlyList<DelegatingHandler> handlers)
    {
        var pipeline = innerHandler ?? new HttpClientHandler();
        // Walks backwards so that handlers[0] ends up outermost. For [A, B], A calls B, and B
        // calls the inner handler.
        for (var i = (handlers?.Count ?? 0) - 1; i >= 0; i--)
        {
            // A DelegatingHandler can be chained only once, since setting InnerHandler after it
            // has sent throws. Each client therefore needs fresh handler instances.
            handlers[i].InnerHandler = pipeline;
            pipeline = handlers[i];
        }

        return pipeline;
    }

    private HttpMessageHandler ApplyProxy(HttpMessageHandler innerHandler)
    {
        // Only an HttpClientHandler without its own proxy is changed. An explicit proxy, or
        // another handler type such as SocketsHttpHandler, is left alone.
        if (_options is { UseProxy: true } && !string.IsNullOrEmpty(_options.ProxyUrl) && innerHandler is HttpClientHandler { Proxy: null } handler)
        {
            handler.Proxy = new WebProxy(_options.ProxyUrl);
            handler.UseProxy = true;
        }

        return innerHandler;
    }
}
