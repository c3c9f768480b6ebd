using System;

namespace Calvelix.Infrastructure.DnsService;

/// <summary>
/// Class which saves cached domain resolution: hostname and resolved ip
/// </summary>
public class CachedDomain
{
    public CachedDomain(string hostname, string ip)
    {
        Hostname = hostname;
        Ip = ip;
    }
    public string Hostname { get; }
    public string Ip { get; }

    /// <summary>
    /// Case-sensitive, so names differing only in case miss the cache.
    /// </summary>
    public bool IsHostnameEqual(string hostnameToCheck)
    {
        return Hostname.Equals(hostnameToCheck, StringComparison.Ordinal);
    }
}
