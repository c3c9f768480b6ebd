/*
 * Chooses which screen the VPN area starts from, based on the VPN service connection status, and
 * decides how each opened screen is activated. Routing runs when the conductor activates and when
 * a VpnServiceAvailabilityChanged message is handled; both re-read the connector's current status.
 * When the router opens a screen, screens with a header are wrapped in a navigation screen
 * carrying the header, footer and back button. The multi-hop location editor and headerless
 * screens are activated as they are.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Common.Routing.ViewModels;
using Calvelix.Domain.Application.Events;
using Calvelix.Home.ViewModels;
using Calvelix.Infrastructure.ApplicationCommunication.Managers;
using Calvelix.Infrastructure.Common.ServiceCommunication.Models;
using Calvelix.Locations.Enums;
using Calvelix.Locations.ViewModels;
using Calvelix.Routing;
using Calvelix.Routing.Models;
using Calvelix.Vpn.ServiceRestart.ViewModels;

namespace Calvelix.VPN.Home.ViewModels;

public class VpnConductorViewModel : MainConductorViewModelBase, IHandle<VpnServiceAvailabilityChanged>
{
    private readonly MainVpnViewModel _mainVpnViewModel;
    private readonly IViewModelProvider _viewModelProvider;
    private readonly IVpnHubConnector _vpnServiceConnector;

    /// <summary>
    /// The single injected MainVpnViewModel is listed here, so routing can start from that same
    /// instance again.
    /// </summary>
    protected override Type[] ScreensNotToClose { get; } = { typeof(MainVpnViewModel) };

    public VpnConductorViewModel(
        IGlobalRouter globalRouter,
        MainVpnViewModel mainVpnViewModel,
        IViewModelProvider viewModelProvider,
        IVpnHubConnector vpnServiceConnector)
        : base(globalRouter, RouterType.Vpn)
    {
        _mainVpnViewModel = mainVpnViewModel;
        _viewModelProvider = viewModelProvider;
        _vpnServiceConnector = vpnServiceConnector;
    }

    public async Task HandleAsync(VpnServiceAvailabilityChanged message, CancellationToken cancellationToken)
    {
        // The message's contents are not read; routing depends only on the connector's status at
        // this moment.
        await RouteToViewModel();
    }

    protected override async Task OnScreenOpened(OpenedEventArgs opened)
    {
        var screen = ShouldWrapInNavigation(opened.NewScreen)
            ? CreateGenericNavigationScreen(opened.NewScreen)
            : opened.NewScreen;
        await ActivateItemAsync(screen);
    }

    protected override async Task OnActivate()
    {
        await RouteToViewModel();
    }
    
    private async Task RouteToViewModel()
    {
        var status = _vpnServiceConnector.ConnectionStatus;
        switch (status)
        {
            // With the service gone, routing restarts from the service-restart screen, resolved by
            // type rather than by an injected instance.
            case ServiceConnectionStatus.Disconnected:
                await Router.StartFrom<VpnServiceRestartViewModel>();
                return;
            // While reconnecting, the current screen stays until a later availability change or
            // activation routes again.
            case ServiceConnectionStatus.Reconnecting:
                return;
            default:
                await Router.StartFrom(_mainVpnViewModel);
                return;
        }
    }

    private NavigationScreenViewModel CreateGenericNavigationScreen(Screen activeScreen)
    {
        var headerProvider = activeScreen as IWithHeader;
        var footerProvider = activeScreen as IWithFooter;
        var navigationScreenModel = new NavigationScreenModel
        {
            ScreenType = NavigationScreenType.Regular,
            ExitType = NavigationScreenExitType.None,
            Content = activeScreen,
            IsBackButtonVisible = Router.TotalStackedScreens > 1,
            Footer = footerProvider?.FooterModel,
            Header = headerProvider?.HeaderModel
        };
        
        return _viewModelProvider.GetForView<NavigationScreenViewModel>(navigationScreenModel);
    }

    private static bool ShouldWrapInNavigation(Screen screen)
    {
        return screen is IWithHeader && !IsMultiHopEditor(screen);
    }

    private static bool IsMultiHopEditor(Screen screen)
    {
        // The multi-hop editor has a header but is excluded from wrapping.
        return screen is LocationsBaseViewModel locationList &&
               locationList.LocationsListPurpose == LocationPurpose.MultiHopLocationEditor;
    }
}
