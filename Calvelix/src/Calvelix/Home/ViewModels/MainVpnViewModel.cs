/*
 * Hosts the main VPN screen, combining a locations list built for connecting with the VPN
 * dashboard. Once the view is ready, it announces on the UI thread that the screen has been
 * initialized.
 */
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Domain.Analytics;
using Calvelix.Home.Events;
using Calvelix.Locations.Enums;
using Calvelix.Locations.ViewModels;

namespace Calvelix.Home.ViewModels;

public class MainVpnViewModel : AppScreen
{
    public MainVpnViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        LocationsBaseViewModel.Factory locationsBaseFactory,
        VpnDashboardViewModel vpnDashboard)
        : base(eventAggregator, analyticsController)
    {
        // The factory is called with the connection purpose and no second argument.
        Locations = locationsBaseFactory(LocationPurpose.Connection, null);
        VpnDashboard = vpnDashboard;
    }

    public LocationsBaseViewModel Locations { get; }
    public VpnDashboardViewModel VpnDashboard { get; }

    protected override async void OnViewReady(object view)
    {
        // The base call runs first, so the initialization message is only published after the base
        // view-ready handling.
        base.OnViewReady(view);
        await EventAggregator.PublishOnUIThreadAsync(new MainVpnScreenInitialized());
    }
}
