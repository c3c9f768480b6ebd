using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Domain.Analytics;
using Calvelix.Products.Vpn.VpnDashboard.ConnectionMetrics.ViewModels;

namespace Calvelix.Home.ViewModels;

/// <summary>
/// The connection's metrics shown on the VPN dashboard and in the tray pop-up: how long the
/// connection has lasted and the protocol in use.
/// </summary>
public class ConnectionMetricsViewModel : AppScreen
{
    public ConnectionMetricsViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        ConnectionTimeViewModel connectionTime,
        SelectedProtocolViewModel.Factory selectedProtocolFactory,
        bool isInTrayPopUp = false)
        : base(eventAggregator, analyticsController)
    {
        ConnectionTime = connectionTime;
        SelectedProtocol = selectedProtocolFactory.Invoke(isInTrayPopUp);
    }

    public ConnectionTimeViewModel ConnectionTime { get; }

    public SelectedProtocolViewModel SelectedProtocol { get; }

    public delegate ConnectionMetricsViewModel Factory(bool isInTrayPopUp = false);
}
