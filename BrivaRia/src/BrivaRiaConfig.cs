/*
 * Holds names of the Windows services and of the executable that the app works with; the
 * executable is looked for in the current process's directory.
 */
namespace BrivaRia;

using System.IO;

public static class BrivaRiaConfig
{
    public const string ServiceExeName = "Calvelix Service";
    public const string AntivirusServiceName = "Calvelix Antivirus";
    public static string AppExeLocation => Path.Combine(GetCurrentExeDir(), "Calvelix.exe");
    public const string OpenVpnServiceName = "openvpn";
    public const string WireguardServiceName = "Calvelix WireGuard";

    private static string GetCurrentExeDir()
    {
        // ProcessPath is the full path of the running executable, so this yields the folder that
        // contains it.
        return Path.GetDirectoryName(System.Environment.ProcessPath!)!;
    }
}
