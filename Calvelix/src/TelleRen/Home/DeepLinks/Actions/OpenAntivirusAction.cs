/*
 * Deep-link action that, when executed, navigates the app to the antivirus main router and
 * completes when that navigation does.
 */
using System.Threading.Tasks;
using Calvelix.Common.DeepLinks.Links;
using Calvelix.Common.Routing.Services;
using Calvelix.Routing;
using Calvelix.Routing.Models;

namespace TelleRen.Home.DeepLinks.Actions;

public class OpenAntivirusAction : IDeepLinkAction
{
    private readonly IAppNavigator _appNavigator;

    public OpenAntivirusAction(IAppNavigator appNavigator)
    {
        _appNavigator = appNavigator;
    }

    public async Task Execute()
    {
        await _appNavigator.GoToRouter(RouterType.AntivirusMain);
    }
}
