/*
 * Builds a WebExclusion contract model from a user-entered address and type, with Id left at 0.
 * IPv4 addresses are kept as given. Any other type is parsed with UriUtilities and split into a
 * domain and a URL made of the domain plus the path.
 */
using Calvelix.AntivirusService.Contracts.Exclusions.Models;
using Calvelix.Utilities.Parsing;

namespace Calvelix.AntivirusService.Features.Exclusions.Shared;

public static class WebExclusionFactory
{
  public static WebExclusion Create(string address, WebExclusionType exclusionType)
  {
    // IPv4 exclusions are not parsed as URIs; the address is used unchanged for both Domain and
    // Url.
    if (exclusionType is WebExclusionType.IPv4)
      return CreateWebExclusion(address, exclusionType);

    var uri = UriUtilities.Create(address);
    var domain = UriUtilities.GetDomain(uri);

    return CreateWebExclusion(domain, domain + uri.AbsolutePath, exclusionType);
  }

  private static WebExclusion CreateWebExclusion(string domain, string url, WebExclusionType exclusionType)
  {
    return new WebExclusion
    {
      Id = 0,
      Domain = domain,
      Url = url,
      Type = exclusionType
    };
  }

  private static WebExclusion CreateWebExclusion(string address, WebExclusionType exclusionType)
  {
    return new WebExclusion
    {
      Id = 0,
      Domain = address,
      Url = address,
      Type = exclusionType
    };
  }
}
