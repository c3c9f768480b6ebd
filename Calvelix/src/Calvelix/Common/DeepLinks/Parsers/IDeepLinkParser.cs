/*
 * Extracts a path from a URL, reporting failure through a FluentResults Result.
 */
using FluentResults;

namespace Calvelix.Common.DeepLinks.Parsers;

public interface IDeepLinkParser
{
    Result<string> ParsePath(string url);
}
