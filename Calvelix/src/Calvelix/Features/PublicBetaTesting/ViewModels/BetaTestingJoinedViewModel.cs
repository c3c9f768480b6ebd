/*
 * Backs the confirmation shown after joining the beta. Its single Finish command leaves the
 * current router for the previous one. BetaTestingJoinViewModel opens this screen in the modal
 * router, so finishing moves away from that modal router.
 */
using CommunityToolkit.Mvvm.Input;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;

namespace Calvelix.Features.PublicBetaTesting.ViewModels;

public class BetaTestingJoinedViewModel : AppScreen, IWithHeader
{
    private readonly IAppNavigator _appNavigator;

    public BetaTestingJoinedViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController, IAppNavigator appNavigator)
        : base(eventAggregator, analyticsController)
    {
        _appNavigator = appNavigator;
        FinishCommand = CreateFinishCommand();

        HeaderModel = new NavigationScreenHeaderModel
        {
            HeaderText = GetTranslation("PublicBetaTesting_Navigation_JoinedHeader")
        };
    }

    public AsyncRelayCommand FinishCommand { get; }
    public NavigationScreenHeaderModel HeaderModel { get; }

    private AsyncRelayCommand CreateFinishCommand()
    {
        // No CanExecute predicate is given, so the command's availability rests on its own
        // defaults.
        return new AsyncRelayCommand(() => _appNavigator.GoToPreviousRouter());
    }
}
