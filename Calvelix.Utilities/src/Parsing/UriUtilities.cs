using System;

namespace Calvelix.Utilities.Parsing;

/// <summary>
/// Reads user-typed web addresses.
/// </summary>
public static class UriUtilities
{
    /// <summary>
    /// An address typed without a scheme, such as "example.com/page", is read as http.
    /// </summary>
    public static Uri Create(string address)
    {
        var trimmed = address.Trim();
        var withScheme = trimmed.Contains("://", StringComparison.Ordinal) ? trimmed : "http://" + trimmed;
        return new Uri(withScheme, UriKind.Absolute);
    }

    /// <summary>
    /// The host without a leading "www.".
    /// </summary>
    public static string GetDomain(Uri uri)
    {
        var host = uri.Host;
        return host.StartsWith("www.", StringComparison.OrdinalIgnoreCase) ? host[4..] : host;
    }

    public static bool HasAbsolutePath(Uri uri) => uri.AbsolutePath.Trim('/').Length > 0;

    /// <summary>
    /// A typed address with a path beyond "/", such as "example.com/page"; read as Create does.
    /// </summary>
    public static bool HasAbsolutePath(this string address) => HasAbsolutePath(Create(address));
}
