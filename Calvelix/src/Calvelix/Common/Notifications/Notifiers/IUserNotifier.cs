/*
 * Contract for showing notifications and dialogs to the user, either from a prepared model or by
 * naming a view-model type plus positional parameters. Product variants add a ProductType, and the
 * generic ShowProductNotification also takes a NotificationCategoryType. Dialogs are closed either
 * by their view-model type or by a string id.
 */
using Calvelix.Common.Models;
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Calvelix.Common.Notifications.CustomNotifications.ViewModels;
using Calvelix.Common.Notifications.Dialogs.Models;
using Calvelix.Common.Notifications.Dialogs.ViewModels;
using Calvelix.Common.Notifications.Models;
using System.Threading.Tasks;

namespace Calvelix.Common.Notifications.Notifiers;

public interface IUserNotifier
{
    Task ShowOneOf(UserNotificationModel userNotificationModel);
    /// <summary>
    /// Names both a dialog view-model type and a notification view-model type, so one call carries
    /// both kinds of presentation.
    /// </summary>
    Task ShowOneOf<TDialog, TNotification>(ParametrizedUserNotificationModel userNotificationModel)
        where TDialog: DialogViewModel
        where TNotification: CustomNotificationViewModel;
    /// <summary>
    /// notificationParameters is params, so values can be passed inline or left out; the generic
    /// ShowNotification and ShowDialog instead take a plain array, which callers must supply.
    /// </summary>
    Task ShowProductNotification<TNotification>(ProductType productType, NotificationCategoryType notificationCategoryType, params object[] notificationParameters)
        where TNotification : CustomNotificationViewModel;
    Task ShowProductNotification(ProductType productType, NotificationModel model);
    Task ShowNotification(NotificationModel model);
    Task ShowNotification<TNotification>(object[] notificationParameters)
        where TNotification : CustomNotificationViewModel;
    Task ShowProductDialog<TDialog>(ProductType productType, object[] dialogParameters)
        where TDialog : DialogViewModel;
    Task ShowProductDialog(ProductType productType, DialogModel model);
    Task ShowDialog(DialogModel dialogModel);
    Task ShowDialog<TDialog>(object[] dialogParameters)
        where TDialog : DialogViewModel;
    Task Close<TDialog>() where TDialog : DialogViewModel;
    Task CloseById(string dialogId);
}
