using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Application.Resources;
using Calvelix.Common.Models;
using Calvelix.Common.Notifications.Dialogs.Models;
using Calvelix.Common.Notifications.Dialogs.Notifiers;
using Calvelix.Domain.Features.DynamicOnboarding;
using Calvelix.Features.DynamicOnboarding.Messages;
using Calvelix.Features.DynamicOnboarding.Models;
using Calvelix.Features.DynamicOnboarding.Services;
using Calvelix.Features.DynamicOnboarding.ViewModels.Survey;

namespace Calvelix.Features.DynamicOnboarding.ViewModels;

/// <summary>
/// Walks the user through the onboarding screens the screen service lists: the screens ask to move
/// on, back, to a product's last screen or past a product, and to leave the onboarding. When no
/// screen is left, the screen service ends the onboarding.
/// </summary>
public class OnboardingViewModel : Conductor<Screen>,
    IHandle<NextScreen>,
    IHandle<PreviousScreen>,
    IHandle<LastScreen>,
    IHandle<SkipProductOnboarding>,
    IHandle<CompleteAllProductOnboarding>,
    IHandle<ShowExitOnboardingDialog>
{
    private readonly IOnboardingScreenService _onboardingScreenService;
    private readonly IViewModelProvider _viewModelProvider;
    private readonly IDialogNotifier _dialogNotifier;

    public OnboardingViewModel(IOnboardingScreenService onboardingScreenService, IViewModelProvider viewModelProvider, IDialogNotifier dialogNotifier)
    {
        _onboardingScreenService = onboardingScreenService;
        _viewModelProvider = viewModelProvider;
        _dialogNotifier = dialogNotifier;
    }

    /// <summary>
    /// The service picks the start screen from the given products. If it returns no screen, nothing
    /// is activated.
    /// </summary>
    public async Task StartOnboarding(List<OnboardingProduct> onboardingProducts)
    {
        await Show(await _onboardingScreenService.GetStartScreen(onboardingProducts));
    }

    /// <summary>
    /// The survey view model is activated directly, without going through the screen service.
    /// </summary>
    public Task StartOnboardingSurvey(OnboardingSurvey survey) =>
        ActivateItemAsync(_viewModelProvider.GetForView<OnboardingSurveyViewModel>(survey));

    public async Task HandleAsync(NextScreen message, CancellationToken cancellationToken)
    {
        // The current screen is marked complete before the next screen is requested, so the
        // service advances from a completed screen.
        await _onboardingScreenService.CompleteCurrentScreen();
        await Show(await _onboardingScreenService.GetNextScreen());
    }

    public async Task HandleAsync(PreviousScreen message, CancellationToken cancellationToken)
    {
        // Going back does not complete the current screen.
        await Show(await _onboardingScreenService.GetPreviousScreen());
    }

    /// <summary>
    /// Whether earlier screens are completed on the way depends on the message's
    /// CompletePreviousScreens flag.
    /// </summary>
    public Task HandleAsync(LastScreen message, CancellationToken cancellationToken) =>
        Show(_onboardingScreenService.GetProductLastScreen(message.CompletePreviousScreens));

    public async Task HandleAsync(SkipProductOnboarding message, CancellationToken cancellationToken)
    {
        // The skip is recorded before the next screen is requested.
        _onboardingScreenService.SkipAllProductScreens();
        await Show(await _onboardingScreenService.GetNextScreen());
    }

    public async Task HandleAsync(CompleteAllProductOnboarding message, CancellationToken cancellationToken)
    {
        // DoNotCompleteLast leaves the product's last screen uncompleted and completes the others.
        if (message.DoNotCompleteLast)
        {
            _onboardingScreenService.CompleteAllExceptLastProductScreens();
        }
        else
        {
            _onboardingScreenService.CompleteAllProductScreens();
        }

        await Show(await _onboardingScreenService.GetNextScreen());
    }

    /// <summary>
    /// Asks whether to leave the onboarding; leaving runs the screen's extra action first.
    /// </summary>
    public Task HandleAsync(ShowExitOnboardingDialog message, CancellationToken cancellationToken) =>
        _dialogNotifier.Show(ProductType.General, new DialogModel
        {
            Type = DialogIconType.Warning,
            MainText = Texts.Onboarding_ExitOnboarding_Title,
            Description = Texts.Onboarding_ExitOnboarding_Description,
            PrimaryAction = (Texts.DynamicOnboarding_ExitSetup_ButtonText, () => Exit(message)),
            SecondaryAction = (Texts.Onboarding_ExitOnboarding_BackToSetup, () => { }),
            DialogContext = new OnboardingDialogContext()
        });

    /// <summary>
    /// Runs as the dialog's primary action. The optional extra action runs before the service
    /// closes the onboarding.
    /// </summary>
    private async void Exit(ShowExitOnboardingDialog message)
    {
        message.ExtraAction?.Invoke();
        await _onboardingScreenService.Close();
    }

    /// <summary>
    /// A null screen leaves the active item as it is.
    /// </summary>
    private async Task Show(OnboardingScreen? onboardingScreen)
    {
        if (onboardingScreen == null)
        {
            return;
        }

        // A screen that carries a Task passes it to the provider. Otherwise the view model is
        // built from its type alone.
        var screen = onboardingScreen.Task != null
            ? _viewModelProvider.GetForView(onboardingScreen.TypeOfViewModel, onboardingScreen.Task)
            : _viewModelProvider.GetForView(onboardingScreen.TypeOfViewModel);

        await ActivateItemAsync(screen);
    }
}
