/*
 * Immutable record holding an IP, interface index and gateway. Its protected copy constructor
 * serves `with` expressions and copies all three values.
 */
using System.Diagnostics.CodeAnalysis;

namespace Calvelix.Vpn.Infrastructure.Persistence.Contracts.Legacy;

public record BypassedIp
{
    [SetsRequiredMembers]
    protected BypassedIp(BypassedIp original)
    {
        Ip = original.Ip;
        InterfaceIndex = original.InterfaceIndex;
        Gateway = original.Gateway;
    }

    /// <summary>
    /// Declared because the copy constructor removes the implicit parameterless one; initializers
    /// must still set all three required properties.
    /// </summary>
    public BypassedIp()
    {
    }

    public required string Ip { get; init; }

    public required int InterfaceIndex { get; init; }

    public required string Gateway { get; init; }
}
