/*
 * When the VPN service reports it is no longer available, moves the user back to the VPN router if
 * they are in a modal opened over the VPN tab or on the VPN settings page. It leaves navigation
 * untouched on reconnection and in every other place.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Application.Events;
using Calvelix.Routing;
using Calvelix.Routing.Models;
using Calvelix.Settings.ViewModels.Vpn;

namespace Calvelix.Vpn.ServiceRestart.Managers
{
    public class VpnServiceDisconnectedRoutingManager : IHandle<VpnServiceAvailabilityChanged>
    {
        private readonly IGlobalRouter _globalRouter;
        private readonly IAppNavigator _appNavigator;

        public VpnServiceDisconnectedRoutingManager(
            IGlobalRouter globalRouter,
            IAppNavigator appNavigator)
        {
            _globalRouter = globalRouter;
            _appNavigator = appNavigator;
        }

        public async Task HandleAsync(VpnServiceAvailabilityChanged message, CancellationToken cancellationToken)
        {
            if (message.IsConnected)
            {
                return;
            }

            if (IsModalAboveVpnTabOpen() || IsVpnSettingsOpen())
            {
                await GoToVpn();
            }
        }

        private bool IsModalAboveVpnTabOpen()
        {
            // Both checks must hold: a modal is active and the router before it is the VPN one. A
            // modal over any other tab is left alone.
            return _globalRouter.IsRouterActive(RouterType.Modal) &&
                   _globalRouter.IsPreviousRouter(RouterType.Vpn);
        }

        private bool IsVpnSettingsOpen()
        {
            // Only the VPN settings page counts; other settings pages stay open when the service
            // goes down.
            return _globalRouter.IsRouterActive(RouterType.Settings) &&
                   _globalRouter.IsOpen<VpnSettingsViewModel>();
        }

        private async Task GoToVpn()
        {
            await _appNavigator.GoToRouter(RouterType.Vpn);
        }
    }
}
