using Calvelix.Utilities;

namespace Calvelix.API.Http;

public static class ApiEndpointUrlHelpers
{
    /// <summary>
    /// The root URL of the API for the base domain from settings: "calvelix.example" gives
    /// "https://api.calvelix.example". A value that already is an http(s) URL, such as
    /// "http://127.0.0.1:8080" for a local API, is used as it is.
    /// </summary>
    public static string CreateCalvelixRootUrl(string domain)
    {
        Guard.NotEmpty(domain, nameof(domain));

        if (Uri.TryCreate(domain, UriKind.Absolute, out var uri) &&
            (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
        {
            return uri.AbsoluteUri.TrimEnd('/');
        }

        return $"https://api.{domain.Trim().TrimEnd('/')}";
    }
}
