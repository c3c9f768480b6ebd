/*
 * Supplies a fixed list of executable paths under the application directory, built once at
 * construction from DependenciesOptions.AppDirectory. Each call returns a fresh array and can
 * leave out paths named in an exclusions array.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Calvelix.Utilities;
using Calvelix.Utilities.Security.Options;
using Calvelix.Utilities.Security.Providers;

namespace Calvelix.Service.Common.Security.Providers;

public class StaticVpnDependenciesProvider : IDependenciesProvider
{
    private readonly IReadOnlyCollection<string> _dependencies;

    public StaticVpnDependenciesProvider(DependenciesOptions options)
    {
        _dependencies = GetDependencies(options.AppDirectory);
    }

    /// <summary>
    /// When exclusions are given, a stored path is dropped if ContainsIgnoringCase finds it in the
    /// array; when they are null, every path is returned. ToArray gives each caller its own array,
    /// so changes a caller makes never reach the stored list.
    /// </summary>
    public string[] GetDependencies(string[] exclusions = null)
    {
        return exclusions is not null
            ? _dependencies.Where(dependency => !exclusions.ContainsIgnoringCase(dependency)).ToArray()
            : _dependencies.ToArray();
    }

    /// <summary>
    /// Holds 14 paths: four executables at the directory root plus per-architecture copies of tools
    /// under Resources, where not every tool has all of x64, x32 and arm64. The relative parts use
    /// backslash separators.
    /// </summary>
    private static string[] GetDependencies(string appDirectory)
    {
        return new[]
        {
            Path.Combine(appDirectory, "BrivaRia.exe"),
            Path.Combine(appDirectory, "Calvelix.WireguardService.exe"),
            Path.Combine(appDirectory, "Calvelix.Vpn.Setup.exe"),
            Path.Combine(appDirectory, "Calvelix.ElevatedRights.exe"),
            
            Path.Combine(appDirectory, "Resources\\x64\\openvpn.exe"),
            Path.Combine(appDirectory, "Resources\\arm64\\openvpn.exe"),

            Path.Combine(appDirectory, "Resources\\x64\\tapctl.exe"),
            Path.Combine(appDirectory, "Resources\\x32\\tapctl.exe"),
            Path.Combine(appDirectory, "Resources\\arm64\\tapctl.exe"),
            
            Path.Combine(appDirectory, "Resources\\x64\\openssl.exe"),
            Path.Combine(appDirectory, "Resources\\x32\\openssl.exe"),

            Path.Combine(appDirectory, "Resources\\x64\\devcon.exe"),
            Path.Combine(appDirectory, "Resources\\x32\\devcon.exe"),
            Path.Combine(appDirectory, "Resources\\arm64\\devcon.exe"),
        };
    }
}
