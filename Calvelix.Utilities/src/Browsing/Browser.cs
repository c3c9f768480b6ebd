/*
 * Opens a URL by passing it to a process starter, after running it through a URL modifier and
 * appending query parameters: the caller's own, plus utm_source, utm_medium and locale for hosts
 * ending in vpnvendor.example. Parameters are joined with & after dropping case-insensitive
 * duplicates. Failures, including a malformed URL, are logged rather than rethrown.
 */
using NLog;

using Calvelix.Utilities.SystemProcesses;

namespace Calvelix.Utilities.Browsing;

public class Browser : IBrowser
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    private readonly IProcessStarter _processStarter;
    private readonly ILocaleProvider _localeProvider;
    private readonly IUrlModifier _urlModifier;

    public Browser(IProcessStarter processStarter, ILocaleProvider localeProvider)
        : this(processStarter, localeProvider, new EmptyUrlModifier())
    {
    }

    public Browser(IProcessStarter processStarter, ILocaleProvider localeProvider, IUrlModifier urlModifier)
    {
        _processStarter = processStarter;
        _localeProvider = localeProvider;
        _urlModifier = urlModifier;
    }

    public async Task ShowLink(string url)
    {
        await ShowLink(url, Array.Empty<string>());
    }

    public async Task ShowLink(string url, IEnumerable<string> additionalParameters)
    {
        try
        {
            additionalParameters ??= Array.Empty<string>();

            var browserLink = await CreateBrowserLink(url, additionalParameters);
            _processStarter.Start(browserLink);
        }
        catch (Exception ex)
        {
            _logger.Error(ex);
        }
    }

    private async Task<string> CreateBrowserLink(string url, IEnumerable<string> additionalParameters)
    {
        var uri = new Uri(url);
        var isUtmNeeded = IsUtmNeeded(uri);
        string parameters = BuildParameters(additionalParameters ?? Array.Empty<string>(), isUtmNeeded);

        string newUrlString = await _urlModifier.GetNew(url);
        if (string.IsNullOrEmpty(parameters))
        {
            return newUrlString;
        }

        string queryChar = string.IsNullOrEmpty(uri.Query) ? "?" : "&";

        return newUrlString + queryChar + parameters;
    }

    private string BuildParameters(IEnumerable<string> additionalParams, bool isUtmNeeded)
    {
        // Distinct keeps the first occurrence, so a caller's "UTM_SOURCE=App" stays and the later
        // "utm_source=App" is dropped.
        var parameters = EnumerateParameters(additionalParams, isUtmNeeded)
            .Distinct(StringComparer.InvariantCultureIgnoreCase)
            .ToList();

        return string.Join("&", parameters).TrimStart("?");
    }

    private IEnumerable<string> EnumerateParameters(IEnumerable<string> additionalParams, bool isUtmNeeded)
    {
        foreach (string additionalParam in additionalParams)
        {
            yield return additionalParam;
        }

        if (isUtmNeeded)
        {
            // The locale is read only when UTM parameters are needed.
            string locale = _localeProvider.GetCurrentLocale();
            yield return "utm_source=App";
            yield return "utm_medium=windows";
            yield return $"locale={locale}";
        }
    }

    private static bool IsUtmNeeded(Uri uri)
    {
        // Any host ending with this text matches, e.g. shop.vpnvendor.example.
        return uri.Host.EndsWith("vpnvendor.example", StringComparison.InvariantCultureIgnoreCase);
    }
}
