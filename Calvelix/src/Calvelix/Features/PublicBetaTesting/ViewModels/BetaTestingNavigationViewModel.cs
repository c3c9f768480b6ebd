/*
 * Drives the beta testing navigation entry: on opening, it decides whether the entry shows and
 * which screen its command opens. It checks an experiment flag and whether the user's status is
 * Active. The entry shows if either holds, and the command opens the leave screen for active
 * testers and the join screen for everyone else.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Calvelix.Application;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Experiments;
using Calvelix.Features.PublicBetaTesting.Models;
using Calvelix.Features.PublicBetaTesting.Providers;
using Calvelix.Utilities;

namespace Calvelix.Features.PublicBetaTesting.ViewModels;

public class BetaTestingNavigationViewModel : AppScreen
{
    private readonly IExperimentService _experimentService;
    private readonly IBetaTestingStatusProvider _betaTestingStatusProvider;
    private readonly IAppNavigator _appNavigator;
    
    private bool _isVisible;
    private AsyncRelayCommand? _navigateCommand;

    public BetaTestingNavigationViewModel(IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IExperimentService experimentService,
        IBetaTestingStatusProvider betaTestingStatusProvider,
        IAppNavigator appNavigator)
        : base(eventAggregator, analyticsController)
    {
        _experimentService = experimentService;
        _betaTestingStatusProvider = betaTestingStatusProvider;
        _appNavigator = appNavigator;
    }

    public bool IsVisible
    {
        get => _isVisible;
        set => Set(ref _isVisible, value);
    }

    public AsyncRelayCommand? NavigateCommand
    {
        get => _navigateCommand;
        set => Set(ref _navigateCommand, value);
    }

    internal override async Task ScreenOpened()
    {
        var betaTestingEnabled = await _experimentService.IsExperimentEnabled("feature_enable_public_beta_testing_windows");

        // Reading the status may call the API when no record is stored yet.
        var isBetaTester = await IsBetaTester();
        
        // An active tester sees the entry even with the experiment off, so the leave screen stays
        // reachable.
        IsVisible = betaTestingEnabled || isBetaTester;

        // The command is rebuilt on every opening so it follows the latest status, and it stays
        // null until the first opening.
        NavigateCommand = isBetaTester
            ? CreateNavigateToLeaveCommand()
            : CreateNavigateToJoinCommand(); 
    }

    private async Task<bool> IsBetaTester()
    {
        // Any failed status Result maps to false through GetValueOrDefault, so the user is treated
        // as a non-tester. Example: Inactive gives false and the join command.
        return (await _betaTestingStatusProvider.GetBetaTestingStatus()).Map(a => a == BetaTestingStatus.Active).GetValueOrDefault();
    }

    private AsyncRelayCommand CreateNavigateToJoinCommand()
    {
        return new AsyncRelayCommand(NavigateToJoin);
    }

    private AsyncRelayCommand CreateNavigateToLeaveCommand()
    {
        return new AsyncRelayCommand(NavigateToLeave);
    }

    private async Task NavigateToJoin()
    {
        await _appNavigator.OpenScreen<BetaTestingJoinViewModel>();
    }
    
    private async Task NavigateToLeave()
    {
        await _appNavigator.OpenScreen<BetaTestingLeaveViewModel>();
    }
}
