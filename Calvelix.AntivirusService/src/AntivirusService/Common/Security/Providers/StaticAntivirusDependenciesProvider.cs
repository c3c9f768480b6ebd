/*
 * Lists the absolute paths of two executables in the application directory. The paths are computed
 * once from DependenciesOptions.AppDirectory at construction.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Calvelix.Utilities;
using Calvelix.Utilities.Security.Options;
using Calvelix.Utilities.Security.Providers;

namespace Calvelix.AntivirusService.Common.Security.Providers;

public class StaticAntivirusDependenciesProvider : IDependenciesProvider
{
    private readonly IReadOnlyCollection<string> _dependencies;

    public StaticAntivirusDependenciesProvider(DependenciesOptions options)
    {
        _dependencies = GetDependencies(options.AppDirectory);
    }

    /// <summary>
    /// Each call returns a new array. Passing null or an empty array yields both paths, and any
    /// path matched by ContainsIgnoringCase in exclusions is left out.
    /// </summary>
    public string[] GetDependencies(string[]? exclusions = null)
    {
        if (exclusions != null)
        {
            return _dependencies.Where(e => !exclusions.ContainsIgnoringCase(e)).ToArray();
        }

        return _dependencies.ToArray();
    }

    private static string[] GetDependencies(string appDirectory)
    {
        return
        [
            Path.Combine(appDirectory, "TelleRen.Epp.CustomerAccessControl.exe"),
            Path.Combine(appDirectory, "TelleRen.ContextMenu.Commands.exe"),
        ];
    }
}
