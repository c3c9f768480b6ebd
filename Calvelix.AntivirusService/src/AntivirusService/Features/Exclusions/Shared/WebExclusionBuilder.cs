/*
 * Turns a URL string into a persisted web exclusion holding the domain, the domain joined with the
 * URI's AbsolutePath (which leaves out query and fragment), and a type. GetType picks Subdomain
 * whenever the flag is set. Otherwise it picks Domain when the URI has no absolute path and Url
 * when it does.
 */
using System;
using S=TelleRen.Persistence.Contracts.Exclusions;
using Calvelix.Utilities.Parsing;

namespace Calvelix.AntivirusService.Features.Exclusions.Shared;

public static class WebExclusionBuilder
{
    public static S.WebExclusion Create(string url, bool isAppliedToSubdomain)
    {
        var uri = UriUtilities.Create(url);
        var domain = UriUtilities.GetDomain(uri);
        var type = GetType(uri, isAppliedToSubdomain);

        return new S.WebExclusion()
        {
            Domain = domain,
            Url = domain + uri.AbsolutePath,
            Type = type
        };
    }

    private static S.WebExclusionType GetType(Uri uri, bool isAppliedToSubdomain) => isAppliedToSubdomain switch
    {
        true => S.WebExclusionType.Subdomain,
        _ when !UriUtilities.HasAbsolutePath(uri) => S.WebExclusionType.Domain,
        _ => S.WebExclusionType.Url,
    };
}
