/*
 * Immutable username and password pair; both members must be set when the record is created.
 */
using System.Diagnostics.CodeAnalysis;

namespace Calvelix.ServiceContracts.VPN.OpenVPN.Models;

public record ServiceCredentials
{
    public required string Username { get; init; }
    public required string Password { get; init; }
}
