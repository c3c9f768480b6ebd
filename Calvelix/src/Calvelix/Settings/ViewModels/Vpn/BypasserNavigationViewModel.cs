using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;
using Calvelix.Features.SplitTunneling.ViewModels;

namespace Calvelix.Settings.ViewModels.Vpn;

/// <summary>
/// The VPN settings' entry to the bypasser, which is set up on the split tunneling screen.
/// </summary>
public class BypasserNavigationViewModel : AppScreen
{
    private readonly IAppNavigator _appNavigator;

    public BypasserNavigationViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController, IAppNavigator appNavigator)
        : base(eventAggregator, analyticsController)
    {
        _appNavigator = appNavigator;
    }

    public Task OpenBypasser() => _appNavigator.OpenScreen<SplitTunnelingViewModel>();
}
