/*
 * Pairs a hostname with an IP string, both set once at construction and read-only afterwards.
 */
using System;

namespace Calvelix.Infrastructure.Networking.DnsService;

public class CachedDomain
{
    public CachedDomain(string hostname, string ip)
    {
        Hostname = hostname;
        Ip = ip;
    }
    public string Hostname { get; }
    public string Ip { get; }

    public bool IsHostnameEqual(string hostnameToCheck)
    {
        // Ordinal comparison is case-sensitive, so "Host" and "host" do not match.
        return Hostname.Equals(hostnameToCheck, StringComparison.Ordinal);
    }
}
