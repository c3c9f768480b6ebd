/*
 * Shows short text toasts inside the antivirus area for three service events: a completed update,
 * and a website added to or removed from web exclusions. Each handler passes a fixed resource key
 * to one helper, which wraps it in a TextNotificationModel and hands it to
 * IToastNotificationService.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.AntivirusService.Contracts.NetProtection.Events;
using Calvelix.AntivirusService.Contracts.Update.Models;
using Calvelix.Application.Resources;
using Calvelix.ToastNotifications;
using Calvelix.ToastNotifications.Models;
using Calvelix.ToastNotifications.ViewModels;
using Calvelix.AntivirusService.Contracts.Update.Events;
using Calvelix.AntivirusService.Contracts.Exclusions.Events;

namespace Calvelix.Notifications.AntivirusNotifications;

public class AntivirusToastNotifier :
    IHandle<UpdateCompleted>,
    IHandle<WebExclusionAdded>,
    IHandle<WebExclusionRemoved>
{
    private readonly IToastNotificationService _toastNotificationService;
    
    public AntivirusToastNotifier(IToastNotificationService toastNotificationService)
    {
        _toastNotificationService = toastNotificationService;
    }
    
    public async Task HandleAsync(UpdateCompleted message, CancellationToken cancellationToken)
    {
        // Both conditions must hold. A Result other than the enum's default value, or an update
        // flagged as made by the system, shows no toast.
        if(message.Result == default(UpdaterResult) && !message.UpdateBySystem)
        {
            await ShowAntivirusToastNotification(nameof(Texts.Antivirus_ToastNotificationAvUpdate_Message));
        }
    }

    public async Task HandleAsync(WebExclusionAdded message, CancellationToken cancellationToken)
    {
        await ShowAntivirusToastNotification(nameof(Texts.Antivirus_NetProtection_WebsiteAddedToExclusions));
    }

    public async Task HandleAsync(WebExclusionRemoved message, CancellationToken cancellationToken)
    {
        await ShowAntivirusToastNotification(nameof(Texts.Antivirus_NetProtection_WebsiteRemovedFromExclusions));
    }

    private async Task ShowAntivirusToastNotification(string toastText)
    {
        // nameof yields the resource member's name, such as
        // "Antivirus_NetProtection_WebsiteAddedToExclusions", not its translated text, so the
        // model carries a key. The second argument is left null.
        var notificationModel = new TextNotificationModel(toastText, null);
        
        await _toastNotificationService.ShowInAntivirus<TextNotificationViewModel, TextNotificationModel>(notificationModel);
    }
}
