/*
 * Immutable username and password pair. `with` copies both through the protected copy constructor,
 * whose SetsRequiredMembers attribute satisfies the required-member check.
 */
using System.Diagnostics.CodeAnalysis;

namespace Calvelix.Vpn.Infrastructure.Persistence.Contracts.OpenVpn;

public record OpenVpnConfigData
{
    [SetsRequiredMembers]
    protected OpenVpnConfigData(OpenVpnConfigData original)
    {
        Username = original.Username;
        Password = original.Password;
    }

    public OpenVpnConfigData()
    {
    }

    public required string Username { get; init; }

    public required string Password { get; init; }
}
