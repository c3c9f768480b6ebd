/*
 * Backs the screen that lets the user join the public beta. Its one command calls the beta
 * management service behind a loading indicator. On success it moves the settings router to its
 * first screen and opens the joined confirmation as a modal. On failure it shows a warning dialog
 * with a single acknowledge button.
 */
using System.Threading.Tasks;
using FluentResults;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Application.Commands;
using Calvelix.Application.Resources;
using Calvelix.Common.Models;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Common.Notifications.Dialogs.Extensions;
using Calvelix.Common.Notifications.Dialogs.Models;
using Calvelix.Common.Notifications.Dialogs.Notifiers;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;
using Calvelix.Features.PublicBetaTesting.Services;
using Calvelix.Routing.Models;
using Calvelix.Utilities;

namespace Calvelix.Features.PublicBetaTesting.ViewModels;

public class BetaTestingJoinViewModel : AppScreen, IWithHeader
{
    private readonly IBetaTestingManagementService _betaTestingManagementService;
    private readonly IDialogNotifier _dialogNotifier;
    private readonly IAppNavigator _appNavigator;

    public BetaTestingJoinViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IBetaTestingManagementService betaTestingManagementService,
        IDialogNotifier dialogNotifier,
        IAppNavigator appNavigator)
        : base(eventAggregator, analyticsController)
    {
        _betaTestingManagementService = betaTestingManagementService;
        _dialogNotifier = dialogNotifier;
        _appNavigator = appNavigator;
        JoinBetaTestingCommand = new SingleExecutionRelayCommand(JoinBetaTesting);

        HeaderModel = new NavigationScreenHeaderModel
        {
            HeaderText = GetTranslation("PublicBetaTesting_Navigation_DefaultHeader")
        };
    }

    public SingleExecutionRelayCommand JoinBetaTestingCommand { get; }
    public NavigationScreenHeaderModel HeaderModel { get; }

    private async Task JoinBetaTesting()
    {
        // ShowLoaderWhile is handed the service method uncalled, so it can run it while the loader
        // is displayed and then return its result.
        var joinResult = await _dialogNotifier.ShowLoaderWhile(_betaTestingManagementService.JoinBetaTesting);
        await joinResult.OnSuccessAsync(NavigateToJoined);
        // This runs only when joining failed, and the dialog offers no action beyond closing.
        await joinResult.OnFailureAsync(() => _dialogNotifier.Show(ProductType.General, new DialogModel
        {
            Type = DialogIconType.Warning,
            MainText = Texts.PublicBetaTesting_FailureDialog_MainText,
            Description = Texts.PublicBetaTesting_FailureDialog_Description,
            PrimaryAction = (Texts.GotIt, () => { })
        }));
    }

    /// <summary>
    /// The settings router is moved to its first screen before the modal is opened, so this join
    /// screen is no longer the current settings screen beneath the joined confirmation.
    /// </summary>
    private async Task NavigateToJoined()
    {
        await _appNavigator.GoToFirstScreen(RouterType.Settings);
        await _appNavigator.OpenScreen<BetaTestingJoinedViewModel>(RouterType.Modal);
    }
}
