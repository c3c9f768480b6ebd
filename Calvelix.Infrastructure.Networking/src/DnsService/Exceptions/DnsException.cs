/*
 * Represents a DNS failure as an exception that records the DNS server involved and a DnsError
 * category. The two-argument constructors pass Unknown as the category and chain to the
 * three-argument ones.
 */
using System;
using Calvelix.Infrastructure.Networking.DnsService.Models;

namespace Calvelix.Infrastructure.Networking.DnsService.Exceptions;

public class DnsException : Exception
{
    public DnsException(string dnsServer, Exception exception) : this(DnsError.Unknown, dnsServer, exception)
    {
    }

    public DnsException(string dnsServer, string message) : this(DnsError.Unknown, dnsServer, message)
    {
    }

    public DnsException(DnsError error, string dnsServer, string message) : base(message)
    {
        Error = error;
        DnsServer = dnsServer;
    }

    /// <summary>
    /// The message is read from innerException before the base constructor runs, so a null
    /// innerException throws NullReferenceException here.
    /// </summary>
    public DnsException(DnsError error, string dnsServer, Exception innerException) : base(innerException.Message, innerException)
    {
        Error = error;
        DnsServer = dnsServer;
    }

    public string DnsServer { get; }

    public DnsError Error { get; }
}
