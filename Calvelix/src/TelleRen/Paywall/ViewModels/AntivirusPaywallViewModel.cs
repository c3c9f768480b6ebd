using Caliburn.Micro;
using Calvelix.Common.Browsing.Enums;
using Calvelix.Domain.Analytics;
using Calvelix.Features.CalvelixOne;

namespace TelleRen.Paywall.ViewModels;

/// <summary>
/// The antivirus screen shown to a user whose subscription does not include the antivirus. Its
/// browser messages are tagged with the Antivirus source.
/// </summary>
public class AntivirusPaywallViewModel : ProductPaywallViewModelBase
{
    public AntivirusPaywallViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController)
        : base(eventAggregator, analyticsController)
    {
    }

    protected override BrowserMessageSource GetBrowserMessageSource() => BrowserMessageSource.Antivirus;
}
