using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Common.Models;
using Calvelix.Common.Notifications.Dialogs.Managers;
using Calvelix.Common.Notifications.Dialogs.Models;
using Calvelix.Common.Notifications.Dialogs.Notifiers;
using Calvelix.Common.Notifications.Dialogs.ViewModels;
using Calvelix.Dialogs.Options;
using Calvelix.Domain.Analytics;
using Calvelix.Features.DynamicOnboarding.Managers;
using Calvelix.Features.DynamicOnboarding.Models;
using Calvelix.Features.DynamicOnboarding.Rules;
using NSubstitute;

namespace Calvelix.Dialogs
{
    // Test stand-in: IViewModelProvider names the WPF dialog screen base only in its dialog overloads.
    public abstract class DialogScreen : Screen;
}

namespace Calvelix.Tests
{
    /// <summary>
    /// The dialog notifier with the onboarding dialog rule the app registers: while onboarding is on
    /// screen, dialogs from a model with the onboarding context (the exit-onboarding question) still
    /// show, other dialogs are held back.
    /// </summary>
    public class NotificationsDialogsTests
    {
        private readonly IDialogWindowManager _windowManager = Substitute.For<IDialogWindowManager>();
        private readonly IDynamicOnboardingStateManager _onboarding = Substitute.For<IDynamicOnboardingStateManager>();
        private readonly DialogNotifier _notifier;

        public NotificationsDialogsTests()
        {
            var viewModelProvider = Substitute.For<IViewModelProvider>();
            // The provider builds a real GenericDialogViewModel from the DialogModel passed as the
            // first argument, so the assert can read its MainText.
            viewModelProvider.GetForView<GenericDialogViewModel>(Arg.Any<object[]>()).Returns(call =>
                new GenericDialogViewModel(Substitute.For<IEventAggregator>(), Substitute.For<IAnalyticsController>(),
                    (DialogModel)call.Arg<object[]>()[0]));
            var rule = new DynamicOnboardingDialogRule(_onboarding,
                new DynamicOnboardingDialogRuleOptions { AllowedDialogs = Array.Empty<Type>() });
            _notifier = new DialogNotifier(_windowManager, viewModelProvider, new[] { rule });
        }

        /// <summary>
        /// With no onboarding, the dialog shows either way. During onboarding it shows with the
        /// context and is held back without it.
        /// </summary>
        [Theory]
        [InlineData(false, false, true)]
        [InlineData(true, true, true)]
        [InlineData(true, false, false)]
        public async Task A_model_dialog_during_onboarding_shows_only_with_the_onboarding_context(
            bool isOnboardingActive, bool hasOnboardingContext, bool isShown)
        {
            _onboarding.IsOnboardingActive.Returns(isOnboardingActive);

            await _notifier.Show(ProductType.General, new DialogModel
            {
                MainText = "Exit setup?",
                Description = "description",
                DialogContext = hasOnboardingContext ? new OnboardingDialogContext() : null
            });

            // A count of 0 checks that a held-back dialog never reaches the window manager.
            await _windowManager.Received(isShown ? 1 : 0).ShowDialogWindow(ProductType.General,
                Arg.Is<Screen>(screen => screen is GenericDialogViewModel && ((GenericDialogViewModel)screen).MainText == "Exit setup?"));
        }
    }
}
