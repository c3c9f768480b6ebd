/*
 * Lists the DLL files that the current process has loaded from under the configured application
 * directory, leaving out any paths the caller excludes. It asks the process helper for the current
 * process and for that process's loaded module paths. It then filters those paths by directory
 * prefix, by extension and by the exclusion set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calvelix.Utilities.Security.Options;
using Calvelix.Utilities.SystemProcesses;

namespace Calvelix.Utilities.Security.Providers;

public class ProcessLoadedDependenciesProvider : IDependenciesProvider
{
    private readonly IProcessHelper _processHelper;
    private readonly DependenciesOptions _options;

    public ProcessLoadedDependenciesProvider(IProcessHelper processHelper, DependenciesOptions options)
    {
        _processHelper = processHelper;
        _options = options;
    }

    public string[] GetDependencies(string[] exclusions = null)
    {
        // A null exclusions array means nothing is excluded, and matching ignores case, so
        // excluding C:\App\A.dll also drops c:\app\a.DLL.
        var exclusionsSet = new HashSet<string>(exclusions ?? Array.Empty<string>(), StringComparer.OrdinalIgnoreCase);

        // The process handle is disposed when the method returns, after its module list has been
        // read.
        using var process = _processHelper.GetCurrentProcess();
        var loadedModules = _processHelper.GetProcessDependencies(process);
        var appDirectory = _options.AppDirectory;

        return loadedModules
            .Where(m => m.StartsWithIgnoreCase(appDirectory))
            .Where(m => m.EndsWithIgnoreCase(".dll"))
            .Where(m => !exclusionsSet.Contains(m))
            .ToArray();
    }
}
