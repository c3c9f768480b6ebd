/*
 * Registry subkey paths without a hive: one for OS version details, one for compatibility-layer
 * flags.
 */
namespace Calvelix.Utilities.OperatingSystem;

public static class RegistryPaths
{
    public const string OsInfoRegistryPath = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion";
    public const string CompatibilityCheckRegistryPath = @"Software\Microsoft\Windows NT\CurrentVersion\AppCompatFlags\Layers";
}
