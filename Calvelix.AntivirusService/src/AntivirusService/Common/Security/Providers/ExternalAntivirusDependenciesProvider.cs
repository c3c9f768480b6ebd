/*
 * Lists the absolute paths of the external engine's files under the application directory. The
 * list is built once at construction and filtered on each request.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Calvelix.Utilities;
using Calvelix.Utilities.Security.Options;
using Calvelix.Utilities.Security.Providers;

namespace Calvelix.AntivirusService.Common.Security.Providers;

public class ExternalAntivirusDependenciesProvider : IDependenciesProvider
{
    private readonly IReadOnlyCollection<string> _dependencies;

    public ExternalAntivirusDependenciesProvider(DependenciesOptions options)
    {
        _dependencies = GetDependencies(options.AppDirectory);
    }

    /// <summary>
    /// Each call returns a new array. With null exclusions it holds every path. Otherwise any path
    /// matched by ContainsIgnoringCase is dropped, so a differently cased copy of a path still
    /// removes it.
    /// </summary>
    public string[] GetDependencies(string[]? exclusions = null)
    {
        if (exclusions != null)
        {
            return _dependencies.Where(e => !exclusions.ContainsIgnoringCase(e)).ToArray();
        }

        return _dependencies.ToArray();
    }

    /// <summary>
    /// Two entries sit in the app directory itself and two under its Resources subfolder.
    /// </summary>
    private static string[] GetDependencies(string appDirectory)
    {
        return
        [
            Path.Combine(appDirectory, "EndpointProtectionInterfaces.dll"),
            Path.Combine(appDirectory, "EndpointProtectionClient.Net.dll"),
            Path.Combine(appDirectory, "Resources", "ams_setup.exe"),
            Path.Combine(appDirectory, "Resources", "ACSSigned.exe"),
        ];
    }
}
