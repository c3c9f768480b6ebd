/*
 * Backs the screen for leaving the public beta. The leave command first asks for confirmation in a
 * dialog. Only the dialog's primary action goes on to call the beta management service behind a
 * loading indicator, and Cancel does nothing. A successful leave returns to the previous screen
 * and then shows a text toast in settings. A failed one shows the same warning dialog used when
 * joining fails.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using FluentResults;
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
using Calvelix.ToastNotifications;
using Calvelix.ToastNotifications.Models;
using Calvelix.ToastNotifications.ViewModels;
using Calvelix.Utilities;

namespace Calvelix.Features.PublicBetaTesting.ViewModels;

public class BetaTestingLeaveViewModel : AppScreen, IWithHeader
{
    private readonly IBetaTestingManagementService _betaTestingManagementService;
    private readonly IToastNotificationService _toastNotificationService;
    private readonly IDialogNotifier _dialogNotifier;
    private readonly IAppNavigator _appNavigator;

    public BetaTestingLeaveViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IBetaTestingManagementService betaTestingManagementService,
        IToastNotificationService toastNotificationService,
        IDialogNotifier dialogNotifier,
        IAppNavigator appNavigator)
        : base(eventAggregator, analyticsController)
    {
        _betaTestingManagementService = betaTestingManagementService;
        _toastNotificationService = toastNotificationService;
        _dialogNotifier = dialogNotifier;
        _appNavigator = appNavigator;
        LeaveCommand = new SingleExecutionRelayCommand(LeaveBetaTesting);

        HeaderModel = new NavigationScreenHeaderModel
        {
            HeaderText = GetTranslation("PublicBetaTesting_Navigation_DefaultHeader")
        };
    }

    public SingleExecutionRelayCommand LeaveCommand { get; }
    public NavigationScreenHeaderModel HeaderModel { get; }

    /// <summary>
    /// Nothing is sent to the service here. The leave request is made only from the dialog's
    /// primary action, and Cancel's empty action just closes the dialog.
    /// </summary>
    private async Task LeaveBetaTesting()
    {
        await _dialogNotifier.Show(ProductType.General, new DialogModel
        {
            Type = DialogIconType.Info,
            MainText = Texts.PublicBetaTesting_LeaveConfirmation_MainText,
            Description = Texts.PublicBetaTesting_LeaveConfirmation_Description,
            PrimaryAction = (Texts.PublicBetaTesting_LeaveConfirmation, async () => await LeaveBetaTestingConfirmation()),
            SecondaryAction = (Texts.Cancel, () => { })
        });
    }

    private async Task LeaveBetaTestingConfirmation()
    {
        // The service method is passed uncalled so ShowLoaderWhile can run it under the loader and
        // return its result.
        var leaveResult = await _dialogNotifier.ShowLoaderWhile(_betaTestingManagementService.LeaveBetaTesting);
        await leaveResult.OnSuccessAsync(OnSuccessfulLeft);
        await leaveResult.OnFailureAsync(() => _dialogNotifier.Show(ProductType.General, new DialogModel
        {
            Type = DialogIconType.Warning,
            MainText = Texts.PublicBetaTesting_FailureDialog_MainText,
            Description = Texts.PublicBetaTesting_FailureDialog_Description,
            PrimaryAction = (Texts.GotIt, () => { })
        }));
    }

    /// <summary>
    /// Navigating back is awaited before the toast is requested, and the toast is shown in the
    /// settings area.
    /// </summary>
    private async Task OnSuccessfulLeft()
    {
        await _appNavigator.GoToPreviousScreen();
        await _toastNotificationService.ShowInSettings<TextNotificationViewModel, TextNotificationModel>(new TextNotificationModel("PublicBetaTesting_Left_Toast"));
    }
}
