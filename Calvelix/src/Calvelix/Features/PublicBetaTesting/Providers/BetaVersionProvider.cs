/*
 * Reports whether the running build is a beta release by comparing the release stage from the app
 * version provider with ReleaseStage.Beta; any other stage gives false.
 */
using Calvelix.Utilities.AppVersion;
using Calvelix.Utilities.AppVersion.Models;

namespace Calvelix.Features.PublicBetaTesting.Providers;

public class BetaVersionProvider : IBetaVersionProvider
{
    private readonly IAppVersionProvider _appVersionProvider;

    public BetaVersionProvider(IAppVersionProvider appVersionProvider)
    {
        _appVersionProvider = appVersionProvider;
    }

    public bool IsBetaVersion()
    {
        var version = _appVersionProvider.GetVersionInfo();
        
        return version.ReleaseStage == ReleaseStage.Beta;
    }
}
