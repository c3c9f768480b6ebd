/*
 * Deep link requirement that holds only while antivirus setup is neither running nor required.
 * When the requirement fails, the fallback sends the user to the main antivirus router instead.
 */
using Calvelix.Common.DeepLinks.Requirements;
using Calvelix.Common.Routing.Services;
using Calvelix.Infrastructure.Antivirus.Setup;
using Calvelix.Routing.Models;

namespace TelleRen.Setup.DeepLinks.Requirements;

public class AntivirusSetupRequirement : IDeepLinkRequirement
{
    private readonly IAntivirusSetupProcessManager _antivirusSetupProcessManager;
    private readonly IAppNavigator _appNavigator;

    public AntivirusSetupRequirement(IAntivirusSetupProcessManager antivirusSetupProcessManager, IAppNavigator appNavigator)
    {
        _antivirusSetupProcessManager = antivirusSetupProcessManager;
        _appNavigator = appNavigator;
    }

    public async Task<bool> IsSatisfied()
    {
        // IsSetupRequired is awaited only when no setup is in progress, because the && operator
        // short-circuits.
        return !_antivirusSetupProcessManager.IsSetupInProgress && !await _antivirusSetupProcessManager.IsSetupRequired();
    }

    public async Task FallbackAction()
    {
        await _appNavigator.GoToRouter(RouterType.AntivirusMain);
    }
}
