/*
 * Turns the results of payment notification checks into UI-thread messages and, when one is due, a
 * warning dialog. SubscribeToEvents must run first so that the handler is attached to the status
 * source's event. Each check result first publishes a disabled or a received message. It then
 * compares the result with the last stored notification to decide whether to show a dialog.
 * Showing a dialog stores its type with a snooze time seven days out, so the same type stays quiet
 * until then, while a different type is shown at once.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application.Resources;
using Calvelix.Dialogs;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Payment;
using Calvelix.Domain.Settings;
using Calvelix.Payment;
using Calvelix.Payment.Messages;
using Calvelix.Utilities;
using DialogTemplate = Calvelix.Dialogs.DialogTemplate;

namespace Calvelix.Application.EventSubscriptions;

public class PaymentMethodStatusEvent
{
    private readonly IEventAggregator _eventAggregator;
    private readonly ILegacyDialogManager _dialogManager;
    private readonly IPaymentMethodStatus _paymentMethodStatus;
    private readonly IAnalyticsController _analyticsController;
    /// <summary>
    /// Holds the last shown notification and its snooze time, which is the only state carried from
    /// one check to the next.
    /// </summary>
    private readonly SettingsStorage _settingsStorage;
    private readonly PaymentSettings _paymentSettings;

    public PaymentMethodStatusEvent(
        IEventAggregator eventAggregator,
        ILegacyDialogManager dialogManager,
        IPaymentMethodStatus paymentMethodStatus,
        IAnalyticsController analyticsController,
        SettingsStorage settingsStorage,
        PaymentSettings paymentSettings)
    {
        _eventAggregator = eventAggregator;
        _dialogManager = dialogManager;
        _paymentMethodStatus = paymentMethodStatus;
        _analyticsController = analyticsController;
        _settingsStorage = settingsStorage;
        _paymentSettings = paymentSettings;
    }

    /// <summary>
    /// Each call adds another handler, so after two calls every check would run the whole flow
    /// twice.
    /// </summary>
    public void SubscribeToEvents()
    {
        _paymentMethodStatus.OnPaymentNotificationChecked += async (_, data) =>
        {
            await OnPaymentNotificationChecked(_, data);
        };
    }

    private async Task OnPaymentNotificationChecked(object? _, PaymentNotificationType receivedNotificationType)
    {
        // A None result only tells listeners to clear the notification. The stored notification
        // and its snooze time are left unchanged.
        if (receivedNotificationType == PaymentNotificationType.None)
        {
            await _eventAggregator.PublishOnUIThreadAsync(new PaymentNotificationDisabled());
            return;
        }
        else
        {
            await _eventAggregator.PublishOnUIThreadAsync(new PaymentNotificationReceived(receivedNotificationType));
        }

        // This is the notification saved by ShowNotification the last time a dialog was shown.
        var notification = await _settingsStorage.GetLastPaymentNotification();

        // A change of type skips the snooze. For example, if UpdatePaymentMethod is stored and
        // snoozed and PaymentFailed now arrives, the dialog shows at once. If the stored type is
        // None, control falls through to the snooze check.
        if (notification.Type != PaymentNotificationType.None && notification.Type != receivedNotificationType)
        {
            await ShowPaymentNotificationDialog(receivedNotificationType);
            return;
        }

        // For the same type, the dialog shows only once the snooze has passed. Shown on day 0, it
        // is snoozed until day 7, so a check on day 3 shows nothing and a check on day 7 shows it
        // again.
        if (DateTimeOffset.UtcNow >= notification.SnoozedUntil)
        {
            await ShowPaymentNotificationDialog(receivedNotificationType);
        }
    }

    private async Task ShowPaymentNotificationDialog(PaymentNotificationType notificationType)
    {
        // None, or any value not listed here, shows no dialog and saves nothing.
        switch (notificationType)
        {
            case PaymentNotificationType.TurnOnAutoRenewal:
                await ShowTurnOnAutoRenewal();
                break;
            case PaymentNotificationType.UpdatePaymentMethod:
                await ShowUpdatePaymentMethod();
                break;
            case PaymentNotificationType.PaymentMethodExpired:
                await ShowPaymentMethodHasExpired();
                break;
            case PaymentNotificationType.PaymentFailed:
                await ShowPaymentFailed();
                break;
        }
    }

    private async Task ShowTurnOnAutoRenewal()
    {
        await ShowNotification(
            PaymentNotificationType.TurnOnAutoRenewal,
            DialogTemplate.DialogIconType.Warning,
            Texts.AutoRenewal_Off,
            Texts.AutoRenewal_TurningOnWillPreventInterruptions,
            Texts.TurnOn,
            Texts.Close_Text);
    }

    private async Task ShowUpdatePaymentMethod()
    {
        await ShowNotification(
            PaymentNotificationType.UpdatePaymentMethod,
            DialogTemplate.DialogIconType.Warning,
            Texts.AutoRenewal_Off,
            Texts.AutoRenewal_UpdatePaymentMethod,
            Texts.NotificationsHeader_UpdateAvailable_ButtonText,
            Texts.Close_Text);
    }

    private async Task ShowPaymentMethodHasExpired()
    {
        await ShowNotification(
            PaymentNotificationType.PaymentMethodExpired,
            DialogTemplate.DialogIconType.Warning,
            Texts.Payment_MethodExpired,
            Texts.Payment_UpdatingPaymentMethod,
            Texts.NotificationsHeader_UpdateAvailable_ButtonText,
            Texts.Close_Text);
    }

    private async Task ShowPaymentFailed()
    {
        await ShowNotification(
            PaymentNotificationType.PaymentFailed,
            DialogTemplate.DialogIconType.Warning,
            Texts.PaymentScreen_PaymentFailed_Header,
            Texts.Payment_MethodOutdatedOrNotValid,
            Texts.NotificationsHeader_UpdateAvailable_ButtonText,
            Texts.Close_Text);
    }

    /// <summary>
    /// The text parameters default to null, but every caller here passes all four.
    /// </summary>
    private async Task ShowNotification(
        PaymentNotificationType notificationType,
        DialogTemplate.DialogIconType iconType,
        string message = null,
        string description = null,
        string primaryActionText = null,
        string secondaryActionText = null)
    {
        // Both button callbacks capture notificationType, so the action and the analytics labels
        // follow the type of the dialog that was shown.
        await _dialogManager.Show(
            iconType,
            message,
            description,
            primaryActionText: primaryActionText,
            secondaryActionText: secondaryActionText,
            primaryAction: async () => await OnPrimaryButtonClick(notificationType),
            closeButtonAction: () => _analyticsController.TriggerButtonClickEvent(
                MapButtonClickAnalyticsEventActionLabel(notificationType),
                "Close").Forget());

        // Saving after Show restarts the seven-day window from the current UTC time. The check
        // handler compares against UTC as well, so the two times agree.
        await _settingsStorage.SaveLastPaymentNotification(
            new PaymentNotification(notificationType, DateTimeOffset.UtcNow.AddDays(7)));

        // The dialog-shown analytics event is also fired without being awaited, after the snooze
        // has been stored.
        _analyticsController.TriggerDialogEvent(MapDialogAnalyticsEventActionLabel(notificationType)).Forget();
    }

    /// <summary>
    /// None and any unlisted value map to an empty label.
    /// </summary>
    private static string MapDialogAnalyticsEventActionLabel(PaymentNotificationType type)
    {
        switch (type)
        {
            case PaymentNotificationType.None:
                return "";
            case PaymentNotificationType.TurnOnAutoRenewal:
                return "AutoRenewalTurnOn";
            case PaymentNotificationType.UpdatePaymentMethod:
                return "AutoRenewalUpdatePaymentMethod";
            case PaymentNotificationType.PaymentMethodExpired:
                return "AutoRenewalPaymentMethodExpired";
            case PaymentNotificationType.PaymentFailed:
                return "AutoRenewalPaymentFailed";
            default:
                return "";
        }
    }

    /// <summary>
    /// Payment settings are handled first, and only after that completes are listeners told to
    /// clear the notification. The analytics click is recorded last.
    /// </summary>
    private async Task OnPrimaryButtonClick(PaymentNotificationType notificationType)
    {
        await _paymentSettings.ManagePaymentSettings(notificationType);
        await _eventAggregator.PublishOnUIThreadAsync(new PaymentNotificationDisabled());

        _analyticsController.TriggerButtonClickEvent(
            MapButtonClickAnalyticsEventActionLabel(notificationType),
            MapButtonClickAnalyticsEventLabel(notificationType)).Forget();
    }

    /// <summary>
    /// Each label here is the matching dialog label with a "Dialog" prefix. These labels serve as
    /// the action for both the primary and close button clicks.
    /// </summary>
    private static string MapButtonClickAnalyticsEventActionLabel(PaymentNotificationType type)
    {
        switch (type)
        {
            case PaymentNotificationType.None:
                return "";
            case PaymentNotificationType.TurnOnAutoRenewal:
                return "DialogAutoRenewalTurnOn";
            case PaymentNotificationType.UpdatePaymentMethod:
                return "DialogAutoRenewalUpdatePaymentMethod";
            case PaymentNotificationType.PaymentMethodExpired:
                return "DialogAutoRenewalPaymentMethodExpired";
            case PaymentNotificationType.PaymentFailed:
                return "DialogAutoRenewalPaymentFailed";
            default:
                return "";
        }
    }

    /// <summary>
    /// The three types whose primary button is labelled with the update text all report "Update",
    /// and only TurnOnAutoRenewal reports "TurnOn".
    /// </summary>
    private static string MapButtonClickAnalyticsEventLabel(PaymentNotificationType type)
    {
        switch (type)
        {
            case PaymentNotificationType.None:
                return "";
            case PaymentNotificationType.TurnOnAutoRenewal:
                return "TurnOn";
            case PaymentNotificationType.UpdatePaymentMethod:
            case PaymentNotificationType.PaymentMethodExpired:
            case PaymentNotificationType.PaymentFailed:
                return "Update";
            default:
                return "";
        }
    }
}
