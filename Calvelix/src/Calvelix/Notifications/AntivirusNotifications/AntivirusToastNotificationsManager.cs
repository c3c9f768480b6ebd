/*
 * Turns three antivirus events into inactive text toasts: a finished update, and a web exclusion
 * being added or removed. Each handler uses nameof to take the name of a Texts resource member and
 * passes it to ShowAntivirusToastNotification. That method wraps it in a TextNotificationModel and
 * shows it through ShowInActive.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.AntivirusService.Contracts.Exclusions.Events;
using Calvelix.AntivirusService.Contracts.Update.Events;
using Calvelix.AntivirusService.Contracts.Update.Models;
using Calvelix.Application.Resources;
using Calvelix.ToastNotifications;
using Calvelix.ToastNotifications.Models;
using Calvelix.ToastNotifications.ViewModels;

namespace Calvelix.Notifications.AntivirusNotifications;

public class AntivirusToastNotificationsManager :
    IHandle<UpdateCompleted>,
    IHandle<WebExclusionAdded>,
    IHandle<WebExclusionRemoved>
{
    private readonly IToastNotificationService _toastNotificationService;

    public AntivirusToastNotificationsManager(IToastNotificationService toastNotificationService)
    {
        _toastNotificationService = toastNotificationService;
    }

    public async Task HandleAsync(UpdateCompleted message, CancellationToken cancellationToken)
    {
        // Only a successful update that wasn't started by the system gets a toast; a failure or a
        // system-triggered update returns silently.
        if (message.Result != UpdaterResult.Success
            || message.UpdateBySystem)
        {
            return;
        }

        await ShowAntivirusToastNotification(nameof(Texts.Antivirus_ToastNotificationAvUpdate_Message));
    }

    public async Task HandleAsync(WebExclusionAdded message, CancellationToken cancellationToken)
    {
        await ShowAntivirusToastNotification(nameof(Texts.Antivirus_NetProtection_WebsiteAddedToExclusions));
    }

    public async Task HandleAsync(WebExclusionRemoved message, CancellationToken cancellationToken)
    {
        await ShowAntivirusToastNotification(nameof(Texts.Antivirus_NetProtection_WebsiteRemovedFromExclusions));
    }

    /// <summary>
    /// toastText is a resource member name rather than the resolved string; for example, the update
    /// case passes the text Antivirus_ToastNotificationAvUpdate_Message.
    /// </summary>
    private async Task ShowAntivirusToastNotification(string toastText)
    {
        var notificationModel = new TextNotificationModel(toastText);
        await _toastNotificationService.ShowInActive<TextNotificationViewModel, TextNotificationModel>(notificationModel);
    }
}
