using System.Net;
using System.Text;

namespace Calvelix.API.Tests;

/// <summary>
/// Answers requests in memory and records what reached it (URI and Authorization header at send time).
/// </summary>
internal sealed class StubHttpHandler : HttpMessageHandler
{
    private readonly Func<HttpRequestMessage, HttpResponseMessage> _answer;

    public StubHttpHandler(Func<HttpRequestMessage, HttpResponseMessage> answer)
    {
        _answer = answer;
    }

    /// <summary>
    /// Host is kept so tests can check the header after a handler has rewritten the URI.
    /// </summary>
    public List<(Uri Uri, string Authorization, string Host)> Requests { get; } = new();

    public static HttpResponseMessage Json(string json, HttpStatusCode status = HttpStatusCode.OK) =>
        new(status) { Content = new StringContent(json, Encoding.UTF8, "application/json") };

    protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        // Recorded before answering, so a request whose answer throws is still listed.
        Requests.Add((request.RequestUri, request.Headers.Authorization?.Parameter, request.Headers.Host));
        return Task.FromResult(_answer(request));
    }
}
