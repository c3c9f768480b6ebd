using System.Diagnostics;
using System.Reflection;
using Microsoft.Win32;
using Calvelix.Utilities.AppVersion.Mappers;

namespace Calvelix.Utilities;

/// <summary>
/// Describes the running build: its version, whether it is a development or production build,
/// and the .NET Framework installed beside it.
/// </summary>
public class Release : IRelease
{
    public enum AppBuildStage
    {
        Dev,
        Prod
    }

    /// <summary>
    /// The "Release" value of .NET Framework 4.7.2, the lowest one the app accepts.
    /// </summary>
    private const int MinimumDotNetFrameworkRelease = 461808;

    private const string DotNetFrameworkKey = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full";

    public string GetVersion()
    {
        var version = Assembly.GetEntryAssembly()?.GetName().Version ?? new Version(0, 0, 0, 0);

        return version.ToVersionString();
    }

    public string GetStageName() => GetStage().ToString();

    /// <summary>
    /// A build whose entry assembly keeps JIT tracking on (a debug build) is a development build.
    /// </summary>
    public AppBuildStage GetStage()
    {
        var debuggable = Assembly.GetEntryAssembly()?.GetCustomAttribute<DebuggableAttribute>();

        return debuggable?.IsJITTrackingEnabled == true ? AppBuildStage.Dev : AppBuildStage.Prod;
    }

    /// <summary>
    /// Reads the registry, so it works on Windows only.
    /// </summary>
    public bool IsDotNetVersionSufficient()
    {
        using var key = Registry.LocalMachine.OpenSubKey(DotNetFrameworkKey);

        return key?.GetValue("Release") is int release && release >= MinimumDotNetFrameworkRelease;
    }

    /// <summary>
    /// Reads the registry, so it works on Windows only; null when no .NET Framework 4 is installed.
    /// </summary>
    public string? TryGetDotNetFrameworkVersion()
    {
        using var key = Registry.LocalMachine.OpenSubKey(DotNetFrameworkKey);

        return key?.GetValue("Version") as string;
    }
}
