using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace Calvelix.Utilities.Environments;

/// <summary>
/// Reads the values from System.Environment and the runtime.
/// </summary>
public class EnvironmentWrapper : IEnvironment
{
    /// <summary>
    /// The folder the products are installed under: Program Files (the 64-bit one in a 64-bit
    /// process).
    /// </summary>
    public static Environment.SpecialFolder GetApplicationSpecialFolder => Environment.SpecialFolder.ProgramFiles;

    public static bool IsArm64 => RuntimeInformation.OSArchitecture == Architecture.Arm64;

    /// <summary>
    /// The resource folder of this machine's architecture: "arm64", "x64" or "x86".
    /// </summary>
    public static string GetResourceFolderNameBasedOnOperationSystem() =>
        RuntimeInformation.OSArchitecture switch
        {
            Architecture.Arm64 => "arm64",
            Architecture.X64 => "x64",
            _ => "x86"
        };

    public bool Is64BitOperatingSystem() => Environment.Is64BitOperatingSystem;

    public bool IsArm64BitOperatingSystem() => RuntimeInformation.OSArchitecture == Architecture.Arm64;

    public Version GetWindowsVersion() => Environment.OSVersion.Version;

    public int GetProcessorCount() => Environment.ProcessorCount;

    public int GetCurrentProcessId() => Environment.ProcessId;

    public string GetUserName() => Environment.UserName;

    public string[] GetCommandLineArgs() => Environment.GetCommandLineArgs();

    public string[] GetCommandLineArgsWithoutExecutable() => GetCommandLineArgs().Skip(1).ToArray();
}
