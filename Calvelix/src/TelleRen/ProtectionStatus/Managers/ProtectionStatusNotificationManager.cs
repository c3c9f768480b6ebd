/*
 * Turns a FailedToTurnOnSomeProtections message into a critical warning for the user. HandleAsync
 * puts the same title, description and two actions into both a dialog model and a notification
 * model, and hands both to the user notifier's ShowOneOf. One action asks the protection status
 * client to start turning on all protections again. The other publishes a message on the UI thread
 * that opens the browser on the contact-us link.
 */
using System.Diagnostics.CodeAnalysis;
using Caliburn.Micro;
using Calvelix.AntivirusService.Contracts.ProtectionStatus.Events;
using Calvelix.Application;
using Calvelix.Application.Resources;
using Calvelix.Common.Browsing.Enums;
using Calvelix.Common.Browsing.Messages;
using Calvelix.Common.Models;
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Calvelix.Common.Notifications.Dialogs.Models;
using Calvelix.Common.Notifications.Notifiers;
using Calvelix.Common.Notifications.Models;
using Calvelix.Infrastructure.Antivirus.Clients;
using LinkType = Calvelix.Common.Browsing.Messages.LinkType;

namespace TelleRen.ProtectionStatus.Managers;

public class ProtectionStatusNotificationManager :
    IHandle<FailedToTurnOnSomeProtections>
{
    private readonly IUserNotifier _userNotifier;
    private readonly IEventAggregator _eventAggregator;
    private readonly IProtectionStatusClient _protectionStatusClient;

    public ProtectionStatusNotificationManager(
        IProtectionStatusClient protectionStatusClient,
        IUserNotifier userNotifier,
        IEventAggregator eventAggregator)
    {
        _userNotifier = userNotifier;
        _eventAggregator = eventAggregator;
        _protectionStatusClient = protectionStatusClient;
    }

    /// <summary>
    /// The content is built once and the same tuples go into both models, so the dialog and the
    /// notification show identical text and run the same callbacks, whichever one appears.
    /// </summary>
    public async Task HandleAsync(FailedToTurnOnSomeProtections message, CancellationToken cancellationToken)
    {
        var mainText = Texts.Antivirus_ProtectionStatus_FailedToTurnOnProtectionsNotificationTitle;
        var description = Texts.Antivirus_ProtectionStatus_FailedToTurnOnProtectionsNotificationDescription;

        // Each action is a (content, action) tuple. The message's own data is not read here, and
        // the retry always calls StartTurningOnAllProtections.
        var secondaryAction = (content: Texts.Antivirus_ProtectionStatus_FailedToTurnOnProtectionsNotificationPrimaryAction, action: new Action(async () => await _protectionStatusClient.StartTurningOnAllProtections()));
        var tertiaryAction = (content: Texts.Antivirus_ProtectionStatus_FailedToTurnOnProtectionsNotificationTertiaryAction, action: new Action(async () => await GoToHelpCenter()));

        await _userNotifier.ShowOneOf(new UserNotificationModel
        {
            ProductType = ProductType.Antivirus,
            DialogModel = new DialogModel
            {
                Type = DialogIconType.Warning,
                MainText = mainText,
                Description = description,
                SecondaryAction = secondaryAction,
                TertiaryAction = tertiaryAction
            },
            NotificationModel = new NotificationModel
            {
                Type = NotificationType.Action,
                CategoryType = NotificationCategoryType.Critical,
                MainText = mainText,
                Description = description,
                SecondaryAction = secondaryAction,
                TertiaryAction = tertiaryAction
            }
        });
    }

    /// <summary>
    /// The tertiary action calls this. The ShowBrowserMessage is published through the event
    /// aggregator on the UI thread rather than opening anything directly.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public async Task GoToHelpCenter() => await _eventAggregator.PublishOnUIThreadAsync(new ShowBrowserMessage(LinkType.ContactUs));
}
