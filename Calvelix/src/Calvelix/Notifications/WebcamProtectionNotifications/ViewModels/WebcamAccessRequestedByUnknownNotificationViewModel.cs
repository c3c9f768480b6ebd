/*
 * Drives a desktop balloon that lets the user allow or keep blocking webcam access for the app
 * whose path is held in the notification model. Each user choice records an analytics event, sends
 * that decision for the path to the webcam protection client, and then closes the balloon.
 * Messages from the event aggregator can also close it: an approval for the same path, or any
 * cancellation. Show displays the balloon, and loading its view records that the user was
 * notified.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using TelleRen.Analytics;
using Calvelix.AntivirusService.Contracts.WebcamProtection.Events;
using Calvelix.Domain.Analytics;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Notifications.DesktopNotifications;
using Calvelix.Notifications.WebcamProtectionNotifications.Models;

namespace Calvelix.Notifications.WebcamProtectionNotifications.ViewModels;

public class WebcamAccessRequestedByUnknownNotificationViewModel :
    NotificationManager,
    IHandle<WebcamAccessRequestCancelled>, IHandle<WebcamAccessApproved>
{
    private readonly IWebcamProtectionAnalytics _webcamProtectionAnalytics;
    private readonly IWebcamProtectionClient _webcamProtectionClient;
    private readonly WebcamAccessRequestNotificationModel _notificationModel;

    public WebcamAccessRequestedByUnknownNotificationViewModel(
        ITaskbarIcon taskbarIcon,
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IWebcamProtectionClient webcamProtectionClient,
        IWebcamProtectionAnalytics webcamProtectionAnalytics,
        WebcamAccessRequestNotificationModel notificationModel)
        : base(taskbarIcon, eventAggregator, analyticsController)
    {
        _webcamProtectionClient = webcamProtectionClient;
        _webcamProtectionAnalytics = webcamProtectionAnalytics;
        _notificationModel = notificationModel;
    }

    public async Task ApproveAccess()
    {
        _webcamProtectionAnalytics.UserSelectedToAllowFromNotification();

        await _webcamProtectionClient.ApproveAccess(_notificationModel.AppPath);

        await TryCloseAsync();
    }

    public async Task ContinueBlocking()
    {
        _webcamProtectionAnalytics.UserSelectedToDenyFromNotification();

        await _webcamProtectionClient.ContinueBlocking(_notificationModel.AppPath);

        await TryCloseAsync();
    }

    public async Task Show()
    {
        await ShowCustomBalloon();
    }

    /// <summary>
    /// Dismissing the balloon counts as a denial: like ContinueBlocking, it tells the client to
    /// keep blocking this path, but it records its own analytics event.
    /// </summary>
    public async Task Close()
    {
        _webcamProtectionAnalytics.UserSelectedToCloseNotification();

        await _webcamProtectionClient.ContinueBlocking(_notificationModel.AppPath);

        await TryCloseAsync();
    }

    public async Task HandleAsync(WebcamAccessApproved message, CancellationToken cancellationToken)
    {
        // Paths are compared ignoring case, so an approval for C:\App\Cam.exe closes a balloon for
        // c:\app\CAM.EXE. Approvals for other apps leave the balloon open.
        if (string.Equals(message.AppPath, _notificationModel.AppPath, StringComparison.InvariantCultureIgnoreCase))
            await TryCloseAsync();
    }

    public async Task HandleAsync(WebcamAccessRequestCancelled message, CancellationToken cancellationToken)
    {
        // Closes on any cancellation, without the path check the approval handler makes.
        await TryCloseAsync();
    }

    protected override void OnViewLoaded(object view)
    {
        // Recorded when the view loads rather than in Show, so it follows the balloon's content
        // actually loading.
        _webcamProtectionAnalytics.UserWasNotifiedAppAccessToWebcamBlocked();
    }
}
