/*
 * Shared registry path names; the interfaces path ends in a backslash so a key name can be
 * appended directly.
 */
namespace Calvelix.Utilities.Registries;

public static class RegistryKeys
{
    public const string Software = "Software";
    public const string Calvelix = "Calvelix";
    public const string NetworkInterfaceTcpIpParameters = "SYSTEM\\CurrentControlSet\\Services\\Tcpip\\Parameters\\Interfaces\\";
}
