/*
 * Deep-link action that starts navigation at the advanced features screen inside the antivirus
 * main router.
 */
using System.Threading.Tasks;
using TelleRen.AdvancedFeatures.ViewModels;
using Calvelix.Common.DeepLinks.Links;
using Calvelix.Common.Routing.Services;
using Calvelix.Routing.Models;

namespace TelleRen.AdvancedFeatures.DeepLinks.Actions;

public class OpenExtraToolsAction: IDeepLinkAction
{
    private readonly IAppNavigator _appNavigator;

    public OpenExtraToolsAction(
        IAppNavigator appNavigator)
    {
        _appNavigator = appNavigator;
    }

    public async Task Execute()
    {
        await _appNavigator.StartFrom<AdvancedFeaturesViewModel>(RouterType.AntivirusMain);
    }
}
