/*
 * Reacts to two aggregator messages to guide the user into web content blocker setup. When
 * onboarding ends outside reset mode and the blocker is not yet set up, it posts a static header
 * notification unless that notification is already recorded as shown. The notification's button
 * opens the setup flow and only then records it as shown. An explicit open request goes to the
 * settings screen once setup is done, and otherwise to the same setup flow. That flow shows a
 * modal paywall when the feature is unavailable and a modal welcome screen when it is available.
 * All state is read and written through MediatR requests.
 */
using Caliburn.Micro;
using MediatR;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Features;
using Calvelix.Features.DynamicOnboarding.Messages;
using Calvelix.Features.WebContentBlocker.Commands;
using Calvelix.Features.WebContentBlocker.Messages;
using Calvelix.Features.WebContentBlocker.Queries;
using Calvelix.Features.WebContentBlocker.Queries.Handlers;
using Calvelix.Features.WebContentBlocker.ViewModels;
using Calvelix.Notifications.HomeNotifications.Events;
using Calvelix.Notifications.HomeNotifications.Types;
using Calvelix.Routing.Models;

namespace Calvelix.Features.WebContentBlocker.Managers;

public class WebContentBlockerStartupManager(
    IMediator mediator,
    IAppNavigator appNavigator,
    IEventAggregator eventAggregator)
    : IHandle<DynamicOnboardingEnded>, IHandle<OpenWebContentBlocker>
{
    private readonly IMediator mediator = mediator;
    private readonly IAppNavigator appNavigator = appNavigator;
    private readonly IEventAggregator eventAggregator = eventAggregator;

    public async Task HandleAsync(DynamicOnboardingEnded message, CancellationToken cancellationToken)
    {
        // Reset mode skips the prompt entirely, whatever the setup state.
        if (message.IsResetMode)
        {
            return;
        }

        if (await IsWebContentBlockerAlreadySetup())
        {
            return;
        }

        // The flag is set only from the button action, so every later onboarding end that reaches
        // this point posts the notification again until the button is pressed.
        if (!await IsNotificationShown())
        {
            await eventAggregator.PublishOnUIThreadAsync(
                new HeaderNotificationChanged
                {
                    IsActive = true,
                    NotificationType = NotificationType.WebContentBlockerAvailable,
                    NotificationDisplay = NotificationDisplay.Static,
                    ButtonAction = async () =>
                    {
                        await ShowWebContentBlockerScreen();
                        // The flag is recorded after the screen opens, so if opening throws, the
                        // notification stays unrecorded.
                        await mediator.Send(new WebContentBlockerSetupNotificationShownCommand());
                    },
                    IsIconVisible = true,
                    ShouldCloseAfterAction = true,
                }, cancellationToken);
        }
    }

    public async Task HandleAsync(OpenWebContentBlocker message, CancellationToken cancellationToken)
    {
        if (await IsWebContentBlockerAlreadySetup())
        {
            // Once setup is done, the settings screen opens with the navigator's default router
            // instead of as a modal.
            await appNavigator.OpenScreen<WebContentBlockerSettingsViewModel>();
            return;
        }

        await ShowWebContentBlockerScreen();
    }

    private async Task ShowWebContentBlockerScreen()
    {
        // Availability is queried on every call, so the choice between paywall and welcome screen
        // follows the current feature state.
        if (!await mediator.Send(new GetIsWebContentBlockerFeatureAvailableQuery()))
        {
            await appNavigator.OpenScreen<WebContentBlockerPayWallScreenViewModel>(RouterType.Modal);
            return;
        }

        await appNavigator.OpenScreen<WebContentBlockerWelcomeScreenViewModel>(RouterType.Modal);
    }

    private async Task<bool> IsWebContentBlockerAlreadySetup()
    {
        return await mediator.Send(new GetIsWebContentBlockerAlreadySetUpQuery());
    }

    private async Task<bool> IsNotificationShown()
    {
        return await mediator.Send(new IsWebContentBlockerSetupNotificationShownQuery());
    }
}
