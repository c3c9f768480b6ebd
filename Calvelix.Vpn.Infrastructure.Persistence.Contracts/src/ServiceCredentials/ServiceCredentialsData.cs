/*
 * Immutable username and password record shaped like OpenVpnConfigData but a distinct type, so
 * record equality never treats an instance of one as equal to the other.
 */
using System.Diagnostics.CodeAnalysis;

namespace Calvelix.Vpn.Infrastructure.Persistence.Contracts.ServiceCredentials;

public record ServiceCredentialsData
{
    [SetsRequiredMembers]
    protected ServiceCredentialsData(ServiceCredentialsData original)
    {
        Username = original.Username;
        Password = original.Password;
    }

    public ServiceCredentialsData()
    {
    }

    public required string Username { get; init; }

    public required string Password { get; init; }
}
