using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Domain.Analytics;
using Calvelix.Utilities;

namespace Calvelix.Features.SplitTunneling.ViewModels;

/// <summary>
/// The split tunneling (bypasser) screen: the applications and the websites that bypass the VPN,
/// each activated together with this screen.
/// </summary>
public class SplitTunnelingViewModel : AppScreen, IWithHeader
{
    public SplitTunnelingViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController,
        SplitTunnelingApplicationsViewModel applications, SplitTunnelingWebsitesViewModel websites)
        : base(eventAggregator, analyticsController)
    {
        Applications = applications;
        Websites = websites;
        Applications.ActivateWith(this);
        Websites.ActivateWith(this);
        HeaderModel = new NavigationScreenHeaderModel { HeaderText = GetTranslation("Bypasser_HeaderText") };
    }

    public SplitTunnelingApplicationsViewModel Applications { get; }

    public SplitTunnelingWebsitesViewModel Websites { get; }

    public NavigationScreenHeaderModel HeaderModel { get; }

    internal override System.Threading.Tasks.Task ActivateAsync()
    {
        AnalyticsController.TriggerScreenViewEvent("SettingsBypasser").Forget();
        return base.ActivateAsync();
    }
}
