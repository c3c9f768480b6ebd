/*
 * Validates a deep-link URL and extracts its path. The URL must be absolute, have a basic host
 * name type and use the "calvelix" scheme, or else a failed Result names the first check it
 * missed.
 */
using FluentResults;

namespace Calvelix.Common.DeepLinks.Parsers;

public class DeepLinkParser : IDeepLinkParser
{
    public Result<string> ParsePath(string url)
    {
        if (!Uri.TryCreate(url, UriKind.Absolute, out var result))
        {
            return Result.Fail<string>("Invalid URL format.");
        }

        if (result.HostNameType != UriHostNameType.Basic)
        {
            return Result.Fail<string>("Invalid host name type.");
        }

        if (result.Scheme != "calvelix")
        {
            return Result.Fail<string>("Invalid scheme");
        }

        return result.AbsolutePath;
    }
}
