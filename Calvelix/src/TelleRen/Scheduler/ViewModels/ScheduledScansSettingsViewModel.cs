/*
 * Settings screen for scheduled scans that wraps a separately injected ScheduledScansViewModel and
 * exposes it for the view to bind to. The constructor resolves the info title, the description and
 * the header text through GetTranslation, and these get-only properties are never reassigned
 * afterwards. Opening this screen just forwards to the wrapped view model's ScreenOpened.
 */
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Application.Languages;
using Calvelix.Application.Resources;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Domain.Analytics;

namespace TelleRen.Scheduler.ViewModels;

public sealed class ScheduledScansSettingsViewModel : AppScreen, IWithHeader
{
    public ScheduledScansSettingsViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController, ScheduledScansViewModel scheduledScansViewModel) : base(eventAggregator, analyticsController)
    {
        FeatureInfoTitle = GetTranslation(nameof(Texts.Antivirus_Common_HowDoesItWork));
        FeatureDescription = GetTranslation(nameof(Texts.Antivirus_Settings_ScheduledScans_InfoDescription));

        ScheduledScansViewModel = scheduledScansViewModel;
        
        HeaderModel = new NavigationScreenHeaderModel
        {
            HeaderText = GetTranslation(nameof(Texts.Antivirus_Settings_ScheduledScans_Title)),
        };
    }

    public ScheduledScansViewModel ScheduledScansViewModel { get; }
    
    public ITranslation FeatureInfoTitle { get; }
    public ITranslation FeatureDescription { get; }
    public NavigationScreenHeaderModel HeaderModel { get; }

    /// <summary>
    /// Awaited so that the inner view model finishes its opening work before this screen's opening
    /// completes; an exception from it propagates to the caller.
    /// </summary>
    internal override async Task ScreenOpened()
    {
        await ScheduledScansViewModel.ScreenOpened();
    }
}
