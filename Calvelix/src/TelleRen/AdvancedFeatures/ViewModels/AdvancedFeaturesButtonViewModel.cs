/*
 * Exposes the command behind the extra-tools button on the home screen. Running it navigates to
 * the AdvancedFeaturesViewModel screen and then reports a button click to analytics; the button
 * title comes from a translation key.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Calvelix.Application;
using Calvelix.Application.Languages;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;
using Calvelix.Settings.ViewModels;
using Calvelix.Utilities;

namespace TelleRen.AdvancedFeatures.ViewModels;

public class AdvancedFeaturesButtonViewModel : AppScreen
{
    private readonly IAppNavigator _appNavigator;

    public AdvancedFeaturesButtonViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController, 
        IAppNavigator appNavigator) : base(eventAggregator, analyticsController)
    {
        _appNavigator = appNavigator;
        // The can-execute predicate always returns true, so this command never disables the
        // button.
        OpenExternalTools = new AsyncRelayCommand(Open, () => true);
        TitleTranslation = GetTranslation("Antivirus_Home_ExtraToolsButtonText");
    }

    public AsyncRelayCommand OpenExternalTools { get; }
    public ITranslation TitleTranslation { get; }

    private async Task Open()
    {
        await _appNavigator.OpenScreen<AdvancedFeaturesViewModel>();
        AnalyticsController.TriggerButtonClickEvent("ExtraAVTools").Forget();
    }
}
