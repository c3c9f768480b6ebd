/*
 * Builds the running application's version info from the entry assembly's version and
 * informational version attribute on first request, then returns that same cached object.
 */
using System.Reflection;

using Calvelix.Utilities.AppVersion.Mappers;
using Calvelix.Utilities.AppVersion.Models;

namespace Calvelix.Utilities.AppVersion;

public class AppVersionProvider : IAppVersionProvider
{
    private readonly Lazy<IVersion> _lazyVersion;

    public AppVersionProvider()
    {
        _lazyVersion = new Lazy<IVersion>(CreateVersionInfo);
    }

    public IVersion GetVersionInfo()
    {
        return _lazyVersion.Value;
    }

    private static IVersion CreateVersionInfo()
    {
        var entryAssemblyName = Assembly.GetEntryAssembly();
        var version = entryAssemblyName?.GetName().Version ?? new Version(0, 0, 0, 0);
        var informationalVersion = entryAssemblyName?.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion;

        var releaseStage = VersionMapper.MapInformationalVersionToReleaseStage(informationalVersion);

        return new VersionInfo(version, releaseStage);
    }
}
