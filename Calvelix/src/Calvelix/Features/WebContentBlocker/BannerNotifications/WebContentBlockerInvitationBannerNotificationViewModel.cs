/*
 * Secondary banner that invites the user to the web content blocker. Showing it logs a screen view
 * and closing it logs a close click. Its single link command logs a click, sends
 * ShowWebContentBlockerCommand through the mediator, and closes the banner only after that send
 * completes.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using MediatR;
using Calvelix.Common.Notifications.BannerNotifications.ViewModels;
using Calvelix.Controls.DesignSystem.Notifications;
using Calvelix.Domain.Analytics;
using Calvelix.Features.WebContentBlocker.Commands;
using Calvelix.Utilities;

namespace Calvelix.Features.WebContentBlocker.BannerNotifications;

public class WebContentBlockerInvitationBannerNotificationViewModel : BannerNotificationViewModel
{
    private readonly IMediator _mediator;

    public WebContentBlockerInvitationBannerNotificationViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController, IMediator mediator) : base(eventAggregator, analyticsController)
    {
        _mediator = mediator;
        LinkCommands = new IAsyncRelayCommand[] { new AsyncRelayCommand(ShowWebContentBlockerAndClose) };
        // Registered as a pre-execute action, the close analytics runs every time CloseCommand
        // executes, before the banner closes.
        CloseCommand.AddPreExecuteAction(SendCloseAnalytics);
    }

    public override BannerType BannerType => BannerType.Secondary;
    public IAsyncRelayCommand[] LinkCommands { get; }

    internal override Task ActivateAsync()
    {
        // The analytics call is not awaited, so activation completes without waiting for it.
        AnalyticsController.TriggerScreenViewEvent("web_content_blocker_banner").Forget();
        return Task.CompletedTask;
    }

    private Task SendCloseAnalytics()
    {
        AnalyticsController.TriggerButtonClickEvent("web_content_blocker_banner", "close").Forget();
        return Task.CompletedTask;
    }

    private async Task ShowWebContentBlockerAndClose()
    {
        AnalyticsController.TriggerButtonClickEvent("web_content_blocker_banner", "web_content_blocker").Forget();
        await _mediator.Send(new ShowWebContentBlockerCommand());
        await CloseAsync();
    }
}
