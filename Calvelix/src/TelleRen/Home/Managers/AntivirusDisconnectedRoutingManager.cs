/*
 * Returns the user to the antivirus main router when the antivirus service becomes unavailable
 * while a modal opened over the antivirus tab, or the antivirus settings screen, is showing. The
 * handler ignores the service becoming available, and it does nothing when the user is anywhere
 * else in the app.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Antivirus.Events;
using Calvelix.Routing;
using Calvelix.Routing.Models;
using RouterType = Calvelix.Routing.Models.RouterType;

namespace TelleRen.Home.Managers;

public class AntivirusDisconnectedRoutingManager : IHandle<AntivirusServiceAvailabilityChanged>
{
    private readonly IGlobalRouter _globalRouter;
    private readonly IAppNavigator _appNavigator;

    public AntivirusDisconnectedRoutingManager(IGlobalRouter globalRouter, IAppNavigator appNavigator)
    {
        _globalRouter = globalRouter;
        _appNavigator = appNavigator;
    }

    public async Task HandleAsync(AntivirusServiceAvailabilityChanged message, CancellationToken cancellationToken)
    {
        if (message.IsAvailable)
        {
            return;
        }

        if (IsModalAboveAvTabOpen() || IsAvSettingsOpen())
        {
            await GoToAntivirus();
        }
    }

    /// <summary>
    /// True only when the Modal router is active and the router before it was AntivirusMain.
    /// </summary>
    private bool IsModalAboveAvTabOpen()
        => _globalRouter.IsRouterActive(RouterType.Modal)
           && _globalRouter.IsPreviousRouter(RouterType.AntivirusMain);

    /// <summary>
    /// Both conditions must hold: the Settings router is active and an AntivirusSettingsViewModel
    /// is open.
    /// </summary>
    private bool IsAvSettingsOpen()
        => _globalRouter.IsRouterActive(RouterType.Settings) && _globalRouter.IsOpen<Settings.ViewModels.AntivirusSettingsViewModel>();

    private async Task GoToAntivirus()
    {
        await _appNavigator.GoToRouter(RouterType.AntivirusMain);
    }
}
