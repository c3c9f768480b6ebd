/*
 * Turns web content blocker and two-factor events into user feedback. Toasts cover applied
 * settings, device name updates and failures, and a product dialog shows blocker errors. A header
 * notification reports when the blocker stops working. Every toast goes through ShowToast, which
 * wraps a message key in a TextNotificationModel for the toast service. The header notification
 * carries a button action that sends RestartWebContentBlockerCommand through MediatR inside a
 * loader dialog.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using MediatR;
using Calvelix.Common.Models;
using Calvelix.Common.Notifications.Dialogs.Extensions;
using Calvelix.Common.Notifications.Dialogs.Notifiers;
using Calvelix.Common.Notifications.Notifiers;
using Calvelix.Domain.Analytics;
using Calvelix.Features.WebContentBlocker.Analytics.Controllers;
using Calvelix.Features.WebContentBlocker.Commands;
using Calvelix.Features.WebContentBlocker.Events;
using Calvelix.Features.WebContentBlocker.Mappers;
using Calvelix.Features.WebContentBlocker.ViewModels;
using Calvelix.Notifications.HomeNotifications.Events;
using Calvelix.Notifications.HomeNotifications.Types;
using Calvelix.ServiceContracts.WebContentBlocker.Events;
using Calvelix.ToastNotifications;
using Calvelix.ToastNotifications.Models;
using Calvelix.ToastNotifications.ViewModels;
using Calvelix.Utilities;

namespace Calvelix.Features.WebContentBlocker.Managers;

public class WebContentBlockerNotificationManager :
    IHandle<WebContentBlockerErrorOccured>, 
    IHandle<WebContentBlockerSettingsApplied>,
    IHandle<WebContentBlockerDeviceNameUpdated>,
    IHandle<WebContentBlockerDeviceNameUpdateFailed>,
    IHandle<TwoFactorAuthenticationError>,
    IHandle<WebContentBlockerSetupInitializationFailed>,
    IHandle<WebContentBlockerStateChanged>
{
    private readonly IUserNotifier _userNotifier;
    private readonly IToastNotificationService _toastNotificationService;
    private readonly IWebContentBlockerSettingsAnalyticsController _wcbAnalyticsController;
    private readonly IEventAggregator _eventAggregator;
    private readonly IMediator _mediator;
    private readonly IDialogNotifier _dialogNotifier;

    public WebContentBlockerNotificationManager(
        IUserNotifier userNotifier, 
        IToastNotificationService toastNotificationService,
        IWebContentBlockerSettingsAnalyticsController wcbAnalyticsController,
        IEventAggregator eventAggregator,
        IMediator mediator,
        IDialogNotifier dialogNotifier)
    {
        _userNotifier = userNotifier;
        _toastNotificationService = toastNotificationService;
        _wcbAnalyticsController = wcbAnalyticsController;
        _eventAggregator = eventAggregator;
        _mediator = mediator;
        _dialogNotifier = dialogNotifier;
    }

    public async Task HandleAsync(TwoFactorAuthenticationError message, CancellationToken cancellationToken)
    {
        await ShowToast("Settings_WebContentBlocker_GeneralErrorOccured");
    }
        
    public async Task HandleAsync(WebContentBlockerDeviceNameUpdated message, CancellationToken cancellationToken)
    {
        // Background refreshes change the name without a toast; only other updates are announced.
        if (message.IsBackgroundRefresh)
        {
            return;
        }
        await ShowToast("Settings_WebContentBlocker_DeviceNameUpdated");
    }

    public async Task HandleAsync(WebContentBlockerDeviceNameUpdateFailed message, CancellationToken cancellationToken)
    {
        await ShowToast("Settings_WebContentBlocker_GeneralErrorOccured");
    }

    public async Task HandleAsync(WebContentBlockerErrorOccured message, CancellationToken cancellationToken)
    {
        // The message's error text is the only dialog argument, passed as a one-element
        // collection.
        await _userNotifier.ShowProductDialog<WebContentBlockerErrorDialogViewModel>(ProductType.General, [message.ErrorMessage]);
    }

    public async Task HandleAsync(WebContentBlockerSettingsApplied message, CancellationToken cancellationToken)
    {
        // Both the new and previous contract settings are mapped to the feature model before
        // comparing.
        var settings = message.Settings.MapToModel();
        var previousSettings = message.PreviousSettings.MapToModel();

        // A change in enabled state takes precedence: turning on gives
        // "WebContentBlocker_IsNowActive" and turning off gives "WebContentBlocker_IsTurnedOff".
        // Otherwise a toast appears only when the blocker stays enabled and the category ids
        // differ. SequenceEqual is order-sensitive, so [1, 2] against [2, 1] shows
        // "Settings_WebContentBlocker_ChangesSaved", while [1, 2] against [1, 2] shows nothing. A
        // change to device name or protection alone shows no toast.
        if (settings.IsEnabled != previousSettings.IsEnabled)
        {
            await ShowToast(settings.IsEnabled ? "WebContentBlocker_IsNowActive" : "WebContentBlocker_IsTurnedOff");
        }
        else if (settings.IsEnabled && !settings.BlockedWebCategoryIds.SequenceEqual(previousSettings.BlockedWebCategoryIds))
        {
            await ShowToast("Settings_WebContentBlocker_ChangesSaved");
        }
    }
    
    public async Task HandleAsync(WebContentBlockerSetupInitializationFailed message, CancellationToken cancellationToken)
    {
        await ShowToast("Settings_WebContentBlocker_GeneralErrorOccured");
    }

    public async Task HandleAsync(WebContentBlockerStateChanged message, CancellationToken cancellationToken)
    {
        // A null message is treated as having no error.
        var hasError = message != null && message.HasError;
        if (hasError)
        {
            // Analytics is sent only in the error case, started without awaiting and with
            // seenFromSettings set to false.
            _wcbAnalyticsController.SendWebContentBlockerStoppedWorkingAnalytics(seenFromSettings: false).Forget();
        }
        
        // Published on every state change, with IsActive following hasError. The same notification
        // type is therefore raised when the blocker reports an error and set inactive when it
        // reports none.
        await _eventAggregator.PublishOnUIThreadAsync(new HeaderNotificationChanged
        {
            IsActive = hasError,
            NotificationType = NotificationType.WebContentBlockerStoppedWorking,
            NotificationDisplay = NotificationDisplay.Static,
            ButtonAction = async () =>
            {
                // The button wraps both the restart analytics call and
                // RestartWebContentBlockerCommand in ShowLoaderWhile. The loader therefore covers
                // the whole restart request.
                await _dialogNotifier.ShowLoaderWhile(async () =>
                {
                    _wcbAnalyticsController.SendRestartWebContentBlockerAnalytics(restartingFromSettings: false).Forget();
                    await _mediator.Send(new RestartWebContentBlockerCommand(), cancellationToken);
                });
            }
        }, cancellationToken);
    }

    private async Task ShowToast(string messageKey)
    {
        // Every toast uses the plain text notification view model, with the key as its only
        // content.
        await _toastNotificationService.ShowInActive<TextNotificationViewModel, TextNotificationModel>(new TextNotificationModel(messageKey));
    }
}
