using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Application.Languages;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Domain.Analytics;

namespace TelleRen.VirusDatabase.ViewModels;

/// <summary>
/// Virus database settings screen: how the database is kept up to date, with the update control.
/// </summary>
public class VirusDatabaseSettingsViewModel : AppScreen, IWithHeader
{
    public VirusDatabaseSettingsViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController,
        AntivirusUpdateViewModel antivirusUpdateViewModel)
        : base(eventAggregator, analyticsController)
    {
        // The update view model is passed in and exposed as is, so this screen does not create its
        // own.
        AntivirusUpdateViewModel = antivirusUpdateViewModel;
        // All texts are looked up once here. These properties have no setters and never raise a
        // change.
        FeatureInfoTitle = GetTranslation("Antivirus_Common_HowDoesItWork");
        FeatureDescription = GetTranslation("Antivirus_Settings_VirusDatabase_Description");
        HeaderModel = new NavigationScreenHeaderModel
        {
            HeaderText = GetTranslation("Antivirus_Settings_VirusDatabase_Title")
        };
    }

    public AntivirusUpdateViewModel AntivirusUpdateViewModel { get; }
    public ITranslation FeatureInfoTitle { get; }
    public ITranslation FeatureDescription { get; }
    public NavigationScreenHeaderModel HeaderModel { get; }
}
