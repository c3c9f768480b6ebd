/*
 * Rewrites a URL onto an available domain. It first awaits the injected IConstrainedUrl's cached
 * available domain, then hands the original URL and that domain's URL back to it.
 */
using Calvelix.Domain.Resiliency;
using Calvelix.Utilities.Browsing;

namespace Calvelix.Common.Browsing.UrlModifiers;

public class UnconstrainedUrlModifier : IUrlModifier
{
    private readonly IConstrainedUrl _constrainedUrl;

    public UnconstrainedUrlModifier(IConstrainedUrl constrainedUrl)
    {
        _constrainedUrl = constrainedUrl;
    }

    public async Task<string> GetNew(string originalUrl)
    {
        var availableDomain = await _constrainedUrl.GetCachedAvailableDomain();
        return _constrainedUrl.UnconstrainUrl(originalUrl, availableDomain.Url);
    }
}
