/*
 * Holds one OpenVPN connection entry as an immutable record whose required members must all be set
 * in an object initializer.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Calvelix.ServiceContracts.VPN.Models;

namespace Calvelix.ServiceContracts.VPN.OpenVPN.Models;

public record OpenVpnEntry
{
    public required string UserName { get; init; }
    public required string Password { get; init; }
    public required string Host { get; init; }
    public required Location Tag { get; init; }
    public required int Port { get; init; }
    public required string Protocol { get; init; }
    public required TlsType TlsType { get; init; }

    /// <summary>
    /// Defaults to an empty list when an initializer leaves it out.
    /// </summary>
    public List<string> DnsHosts { get; init; } = [];
}
