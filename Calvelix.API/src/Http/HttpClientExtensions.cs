using System.Net.Http.Headers;
using System.Text;
using Newtonsoft.Json;

namespace Calvelix.API.Http;

/// <summary>
/// JSON requests on top of HttpClient. Bodies are written with Newtonsoft.Json, so the models'
/// JsonProperty names are what the API sees.
/// </summary>
public static class HttpClientExtensions
{
    private const string JsonMediaType = "application/json";

    /// <summary>
    /// GETs and reads the body as T; a failure status throws HttpRequestException carrying the
    /// status, and an empty body gives default.
    /// </summary>
    public static async Task<T> GetAsync<T>(this HttpClient client, string uri, CancellationToken cancellationToken = default)
    {
        using var response = await client.GetAsync(uri, cancellationToken);
        response.EnsureSuccessStatusCode();
        return await response.Content.ReadAsJsonAsync<T>();
    }

    public static Task<HttpResponseMessage> PostFromJsonEncodedContentAsync<T>(this HttpClient client, string uri, T body,
        CancellationToken cancellationToken = default) =>
        client.PostAsync(uri, CreateJsonContent(body), cancellationToken);

    /// <summary>
    /// Posts the body with one extra request header, for example "SS-LJ" with its JSON value.
    /// </summary>
    public static Task<HttpResponseMessage> PostFromJsonEncodedContentAsync<T>(this HttpClient client, string uri, T body,
        string headerName, string headerValue, CancellationToken cancellationToken = default) =>
        client.SendAsync(CreateRequest(HttpMethod.Post, uri, CreateJsonContent(body), headerName, headerValue), cancellationToken);

    /// <summary>
    /// Posts the body and reads the answer as TResponse; a failure status throws HttpRequestException.
    /// </summary>
    public static async Task<TResponse> PostFromJsonEncodedContentAsync<TRequest, TResponse>(this HttpClient client, string uri,
        TRequest body, CancellationToken cancellationToken = default)
    {
        using var response = await client.PostAsync(uri, CreateJsonContent(body), cancellationToken);
        response.EnsureSuccessStatusCode();
        return await response.Content.ReadAsJsonAsync<TResponse>();
    }

    public static Task<HttpResponseMessage> PutFromJsonEncodedContentAsync<T>(this HttpClient client, string uri, T body,
        CancellationToken cancellationToken = default) =>
        client.PutAsync(uri, CreateJsonContent(body), cancellationToken);

    public static Task<HttpResponseMessage> PatchFromJsonEncodedContentAsync<T>(this HttpClient client, string uri, T body,
        CancellationToken cancellationToken = default) =>
        client.PatchAsync(uri, CreateJsonContent(body), cancellationToken);

    /// <summary>
    /// Patches with a JSON body and, when headerName is given, one extra request header.
    /// </summary>
    public static Task<HttpResponseMessage> PatchAsync<T>(this HttpClient client, string uri, T body,
        CancellationToken cancellationToken, string headerName = null, string headerValue = null) =>
        client.SendAsync(CreateRequest(HttpMethod.Patch, uri, CreateJsonContent(body), headerName, headerValue), cancellationToken);

    public static Task<HttpResponseMessage> PostWithoutContentAsync(this HttpClient client, string uri,
        CancellationToken cancellationToken = default) =>
        client.PostAsync(uri, null, cancellationToken);

    public static Task<HttpResponseMessage> PostFormUrlEncodedContentAsync(this HttpClient client, string uri,
        IEnumerable<KeyValuePair<string, string>> fields, CancellationToken cancellationToken = default) =>
        client.PostAsync(uri, new FormUrlEncodedContent(fields), cancellationToken);

    /// <summary>
    /// Posts a contact-form ticket as multipart form data with the fields email, subject and comment.
    /// </summary>
    public static Task<HttpResponseMessage> PostZendeskTicket(this HttpClient client, string uri, HttpContent email,
        HttpContent subject, HttpContent comment, CancellationToken cancellationToken = default)
    {
        var content = new MultipartFormDataContent
        {
            { email, "email" },
            { subject, "subject" },
            { comment, "comment" }
        };

        return client.PostAsync(uri, content, cancellationToken);
    }

    public static async Task<T> ReadAsJsonAsync<T>(this HttpContent content)
    {
        if (content is null)
        {
            return default;
        }

        var json = await content.ReadAsStringAsync();
        return string.IsNullOrWhiteSpace(json) ? default : JsonConvert.DeserializeObject<T>(json);
    }

    private static StringContent CreateJsonContent<T>(T body) =>
        new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, JsonMediaType);

    private static HttpRequestMessage CreateRequest(HttpMethod method, string uri, HttpContent content, string headerName,
        string headerValue)
    {
        var request = new HttpRequestMessage(method, uri) { Content = content };
        if (!string.IsNullOrEmpty(headerName))
        {
            request.Headers.TryAddWithoutValidation(headerName, headerValue);
        }

        return request;
    }
}
