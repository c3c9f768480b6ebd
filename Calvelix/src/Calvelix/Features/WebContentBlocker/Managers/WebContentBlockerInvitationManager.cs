/*
 * Decides whether to show a banner inviting the user to set up the web content blocker, and closes
 * that banner when it no longer applies. The invitation is only considered when dynamic onboarding
 * ends. It is shown at most once, which is tracked under the "WebContentBlockerSetup" dialog key.
 * An experiments change stores whether the feature is off, and that stored flag gates later
 * onboarding handling. Both successful and failed blocker initialization close any open invitation
 * banner.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using MediatR;
using Calvelix.Common.Notifications.BannerNotifications.Notifiers;
using Calvelix.Domain.Experiments;
using Calvelix.Domain.Settings.Events;
using Calvelix.Features.DynamicOnboarding.Messages;
using Calvelix.Features.WebContentBlocker.BannerNotifications;
using Calvelix.Features.WebContentBlocker.Queries;
using Calvelix.Infrastructure.Dialogs;
using Calvelix.Persistence.Contracts.Application;
using Calvelix.ServiceContracts.WebContentBlocker.Events;

namespace Calvelix.Features.WebContentBlocker.Managers;

public class WebContentBlockerInvitationManager :
    IHandle<ExperimentsChanged>,
    IHandle<DynamicOnboardingEnded>,
    IHandle<WebContentBlockerInitialized>,
    IHandle<FailedToInitializeWebContentBlocker>
{
    private readonly IMediator _mediator;
    private readonly IBannerNotificationNotifier _notifier;
    private readonly IDialogSettingsRepository _dialogSettingsRepository;
    private readonly IApplicationVersionDataRepository _applicationVersionDataRepository;
    /// <summary>
    /// Starts false, so until an ExperimentsChanged message has been handled the feature counts as
    /// enabled and the invitation can still be shown.
    /// </summary>
    private bool _webContentBlockerFeatureDisabled;

    public WebContentBlockerInvitationManager(
        IMediator mediator,
        IBannerNotificationNotifier notifier,
        IDialogSettingsRepository dialogSettingsRepository,
        IApplicationVersionDataRepository applicationVersionDataRepository)
    {
        _mediator = mediator;
        _notifier = notifier;
        _dialogSettingsRepository = dialogSettingsRepository;
        _applicationVersionDataRepository = applicationVersionDataRepository;
    }

    /// <summary>
    /// Any one of these checks holding stops the invitation. For example, an upgraded install whose
    /// version record says it is not the initial version, with the blocker not set up and no shown
    /// record, gets the banner.
    /// </summary>
    public async Task HandleAsync(DynamicOnboardingEnded message, CancellationToken cancellationToken)
    {
        if (_webContentBlockerFeatureDisabled)
        {
            return;
        }

        if (message.IsResetMode)
        {
            return;
        }

        if (await IsNewApplication())
        {
            return;
        }

        if (await IsWebContentBlockerAlreadySetup())
        {
            return;
        }

        if (await IsNotificationShown())
        {
            return;
        }

        await ShowWebContentBlockerInvitation();
    }

    public async Task HandleAsync(ExperimentsChanged message, CancellationToken cancellationToken)
    {
        // The feature counts as enabled only when the experiment
        // "feature_web_content_blocker_windows" has its B variant. Any other state disables it and
        // removes a banner already on screen.
        _webContentBlockerFeatureDisabled = !message.Experiments.HasBVariantOf("feature_web_content_blocker_windows");
        if (_webContentBlockerFeatureDisabled)
        {
            await CloseWebContentBlockerInvitation();
        }
    }

    public async Task HandleAsync(FailedToInitializeWebContentBlocker message, CancellationToken cancellationToken)
    {
        await CloseWebContentBlockerInvitation();
    }

    public async Task HandleAsync(WebContentBlockerInitialized message, CancellationToken cancellationToken)
    {
        await CloseWebContentBlockerInvitation();
    }
    
    private async Task CloseWebContentBlockerInvitation()
    {
        await _notifier.CloseAllOfType<WebContentBlockerInvitationBannerNotificationViewModel>();
    }

    private async Task ShowWebContentBlockerInvitation()
    {
        // Recording the shown state first means a later onboarding end skips the invitation, even
        // if showing the banner then throws.
        await _dialogSettingsRepository.SaveDialogShown("WebContentBlockerSetup");
        await _notifier.ShowInVpn<WebContentBlockerInvitationBannerNotificationViewModel>();
    }
    
    private async Task<bool> IsWebContentBlockerAlreadySetup()
    {
        return await _mediator.Send(new GetIsWebContentBlockerAlreadySetUpQuery());
    }

    private async Task<bool> IsNotificationShown()
    {
        var isDialogShown = await _dialogSettingsRepository.GetIsDialogShown("WebContentBlockerSetup");

        // A missing record (null) counts as not yet shown.
        return isDialogShown ?? false;
    }

    private async Task<bool> IsNewApplication()
    {
        var isInitialApplicationVersion = await _applicationVersionDataRepository.GetIsInitialApplicationVersion();

        // A missing record (null) counts as a new application, so the invitation is suppressed
        // when the version history is unknown.
        return isInitialApplicationVersion ?? true;
    }
}
