/*
 * Provides the command for the email scam checker button on the extra-tools screen. Running it
 * opens the email scam checker settings screen and passes a model that carries an analytics action
 * value.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Calvelix.Application;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;
using Calvelix.Settings.Models;
using Calvelix.Settings.ViewModels;

namespace TelleRen.AdvancedFeatures.ViewModels;

public class EmailScamCheckerButtonViewModel : AppScreen
{
    private readonly IAppNavigator _appNavigator;

    public EmailScamCheckerButtonViewModel(IEventAggregator eventAggregator,
        IAnalyticsController analyticsController, IAppNavigator appNavigator) : base(eventAggregator, analyticsController)
    {
        _appNavigator = appNavigator;
        OpenEmailScamCheckerCommand = new AsyncRelayCommand(OpenEmailScamChecker);
    }

    public IAsyncRelayCommand OpenEmailScamCheckerCommand { get; }

    private async Task OpenEmailScamChecker()
    {
        // AnalyticsActionValue tells the settings screen which analytics action value to use when
        // it is opened from this button.
        await _appNavigator.OpenScreen<EmailScamCheckerSettingsViewModel>(new EmailScamCheckerSettingsModel
        {
            AnalyticsActionValue = "email_scam_checker_extra_tools"
        });
    }
}
