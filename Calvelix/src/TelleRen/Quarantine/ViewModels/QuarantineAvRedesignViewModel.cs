/*
 * Wraps the injected quarantine view model in a screen that has a translated header, so quarantine
 * content can be opened as a navigable screen. It adds no behaviour on open; the view binds
 * QuarantineViewModel for the actual content.
 */
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Domain.Analytics;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Common.NavigationScreens.Models;

namespace TelleRen.Quarantine.ViewModels;

public class QuarantineAvRedesignViewModel : AppScreen, IWithHeader
{
    public QuarantineAvRedesignViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController, QuarantineViewModel quarantineViewModel)
        : base(eventAggregator, analyticsController)
    {
        QuarantineViewModel = quarantineViewModel;

        HeaderModel = new NavigationScreenHeaderModel
        {
            HeaderText = GetTranslation("Antivirus_Quarantine")
        };
    }

    public QuarantineViewModel QuarantineViewModel { get; set; }
    public NavigationScreenHeaderModel HeaderModel { get; }
}
