using System.Reflection;

namespace Calvelix.API.Extensions;

public static class HttpClientHeaderExtensions
{
    /// <summary>
    /// Adds "Calvelix Windows/major.minor.build" of the running program as the user agent.
    /// </summary>
    public static HttpClient AddWindowsUserAgent(this HttpClient httpClient)
    {
        var version = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version;
        httpClient.DefaultRequestHeaders.UserAgent.ParseAdd($"Calvelix Windows/{version?.Major}.{version?.Minor}.{version?.Build}");
        return httpClient;
    }
}
