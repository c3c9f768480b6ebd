/*
 * Handles ShowTestNotification events by building a sample notification and a sample dialog and
 * routing them to IUserNotifier. It first reads the category's stored state from the repository to
 * fill in the description text. It then either passes the prebuilt models straight to the
 * notifier's non-generic overloads, or wraps them as one-element parameter arrays for the generic
 * overloads that take TestDialogViewModel and TestNotificationViewModel as type arguments. The
 * message's behavior value picks the notifier method on both paths. The dialog and the
 * notification share the same two action tuples, so choosing an action does the same thing in
 * either one.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application.Initialization;
using Calvelix.Common.Models;
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Calvelix.Common.Notifications.Dialogs.Models;
using Calvelix.Common.Notifications.Models;
using Calvelix.Common.Notifications.Notifiers;
using Calvelix.Common.Notifications.Testing.Dialogs;
using Calvelix.Common.Notifications.Testing.Events;
using Calvelix.Common.Notifications.Testing.Models;
using Calvelix.Common.Notifications.Testing.Notifications;
using Calvelix.Common.Routing.Services;
using Calvelix.Infrastructure.Notifications.Repositories;
using Calvelix.Routing.Models;
using Calvelix.Settings.ViewModels;
using Calvelix.Utilities;
using NotificationCategory =
    Calvelix.Common.Notifications.CustomNotifications.Models.NotificationCategoryType;
using NotificationCategoryMapper =
    Calvelix.Common.Notifications.CustomNotifications.Mappers.NotificationCategoryMapper;


namespace Calvelix.Common.Notifications.Testing.Managers;
public class TestNotificationManager : IHandle<ShowTestNotification>
{
    private readonly INotificationCategoryRepository _notificationCategoryRepository;
    private readonly IUserNotifier _userNotifier;

    private readonly IEventAggregator _eventAggregator;
    private readonly IAppService _appService;
    private readonly IAppNavigator _appNavigator;

    public TestNotificationManager(
        IUserNotifier userNotifier,
        IEventAggregator eventAggregator,
        IAppService appService,
        INotificationCategoryRepository notificationCategoryRepository,
        IAppNavigator appNavigator
    )
    {
        _eventAggregator = eventAggregator;

        _userNotifier = userNotifier;
        _appService = appService;

        _appNavigator = appNavigator;
        _notificationCategoryRepository = notificationCategoryRepository;
    }

    /// <summary>
    /// The model is built before branching because both paths need it, and building it involves an
    /// async repository read. The return after the generic branch keeps the custom path from also
    /// running, so each message produces exactly one call to the notifier.
    /// </summary>
    public async Task HandleAsync(ShowTestNotification message, CancellationToken cancellationToken)
    {
        UserNotificationModel userNotificationModel = await CreateUserNotificationModel(message.Category,
                                                                                        message.Type, message.Product,
                                                                                        message.IsTurnOffEnabled);

        if (message.IsGeneric)
        {
            await HandleGenericNotification(message.UserNotifierBehavior, userNotificationModel);
            return;
        }

        ParametrizedUserNotificationModel parametrizedModel = CreateParametrizedModel(userNotificationModel);
        await HandleCustomNotification(message.UserNotifierBehavior, parametrizedModel);
    }

    /// <summary>
    /// Maps each behavior value to the notifier overload that takes a ready-made model. The product
    /// variants also pass the model's ProductType, and ShowOneOf receives the whole
    /// UserNotificationModel. An unlisted enum value throws the exception built by
    /// EnumExtensions.InvalidEnumException.
    /// </summary>
    private async Task HandleGenericNotification(
        TestUserNotifierBehaviorType behavior,
        UserNotificationModel userNotificationModel
    )
    {
        switch (behavior)
        {
            case TestUserNotifierBehaviorType.ShowProductNotification:
                await _userNotifier.ShowProductNotification(userNotificationModel.ProductType,
                                                            userNotificationModel.NotificationModel);
                break;
            case TestUserNotifierBehaviorType.ShowProductDialog:
                await _userNotifier.ShowProductDialog(userNotificationModel.ProductType,
                                                     userNotificationModel.DialogModel);
                break;
            case TestUserNotifierBehaviorType.ShowNotification:
                await _userNotifier.ShowNotification(userNotificationModel.NotificationModel);
                break;
            case TestUserNotifierBehaviorType.ShowDialog:
                await _userNotifier.ShowDialog(userNotificationModel.DialogModel);
                break;
            case TestUserNotifierBehaviorType.ShowNotificationOrDialog:
                await _userNotifier.ShowOneOf(userNotificationModel);
                break;
            default:
                throw EnumExtensions.InvalidEnumException(behavior);
        }
    }

    /// <summary>
    /// Same mapping as HandleGenericNotification, but each call names the view model type as a type
    /// argument and passes parameter arrays instead of models. ShowOneOf takes the dialog type
    /// first and the notification type second.
    /// </summary>
    private async Task HandleCustomNotification(
        TestUserNotifierBehaviorType behavior,
        ParametrizedUserNotificationModel parametrizedModel
    )
    {
        switch (behavior)
        {
            case TestUserNotifierBehaviorType.ShowProductNotification:
                await _userNotifier.ShowProductNotification<TestNotificationViewModel>(
                    parametrizedModel.ProductType,
                    parametrizedModel.NotificationCategoryType,
                    parametrizedModel.NotificationParameters);
                break;
            case TestUserNotifierBehaviorType.ShowProductDialog:
                await _userNotifier.ShowProductDialog<TestDialogViewModel>(parametrizedModel.ProductType,
                                                                           parametrizedModel.DialogParameters);
                break;
            case TestUserNotifierBehaviorType.ShowNotification:
                await _userNotifier.ShowNotification<TestNotificationViewModel>(
                    parametrizedModel.NotificationParameters);
                break;
            case TestUserNotifierBehaviorType.ShowDialog:
                await _userNotifier.ShowDialog<TestDialogViewModel>(parametrizedModel.DialogParameters);
                break;
            case TestUserNotifierBehaviorType.ShowNotificationOrDialog:
                await _userNotifier.ShowOneOf<TestDialogViewModel, TestNotificationViewModel>(
                    parametrizedModel);
                break;
            default:
                throw EnumExtensions.InvalidEnumException(behavior);
        }
    }

    /// <summary>
    /// Each parameter array holds exactly one element, the dialog or notification model built by
    /// CreateUserNotificationModel. NotificationCategoryType is taken from the notification model,
    /// so the custom product notification uses the same category that was requested.
    /// </summary>
    private static ParametrizedUserNotificationModel CreateParametrizedModel(UserNotificationModel userNotificationModel) =>
        new()
        {
            DialogParameters = [userNotificationModel.DialogModel],
            NotificationParameters = [userNotificationModel.NotificationModel],
            NotificationCategoryType = userNotificationModel.NotificationModel.CategoryType,
            ProductType = userNotificationModel.ProductType
        };

    private async Task<UserNotificationModel> CreateUserNotificationModel(
        NotificationCategory notificationCategoryType, NotificationType notificationType,
        ProductType productType,
        bool isTurnOffEnabled
    )
    {
        // The UI category enum is converted to its persistence form with
        // NotificationCategoryMapper before the lookup. The returned entry supplies IsEnabled and
        // TimesClosed for the description.
        Calvelix.Domain.Settings.Notifications.NotificationCategory notificationCategory =
            await _notificationCategoryRepository.Get(
                NotificationCategoryMapper.ToPersistence(notificationCategoryType));

        // For example, an enabled category that has been closed 3 times gives the description
        // "Category state: ON, times closed: 3".
        string categoryState = notificationCategory.IsEnabled ? "ON" : "OFF";

        (string, Action) backToSettingsAction = ("Back to settings",
                                                 () =>
                                                 {
                                                     // This runs only when the user picks "Back to
                                                     // settings". It opens NotificationSettingsViewModel
                                                     // in the Settings router first and then brings the
                                                     // app to the front, so the settings screen is
                                                     // already set when the window appears.
                                                     _appNavigator.OpenScreen<NotificationSettingsViewModel>(
                                                         RouterType.Settings);
                                                     _appService.BringAppToFront();
                                                 });

        (string, Action) okAction = ("OK", () => { });

        // One description string is shared by the dialog and the notification. The "OK" action
        // above does nothing, so when it is chosen in TestDialogViewModel, only the dialog's close
        // happens.
        var description = $"Category state: {categoryState}, times closed: {notificationCategory.TimesClosed}";

        // The dialog always uses the Success icon and the "Test dialog" header. Only the
        // notification's MainText includes the notification type, and only the notification
        // carries IsSuggestToTurnOffFeatureEnabled, taken from the message. ProductType is set
        // once and used by both the generic and custom product paths.
        return new UserNotificationModel
        {
            DialogModel = new DialogModel
            {
                Type = DialogIconType.Success, Header = "Test dialog",
                MainText = $"Product: {productType}, category: {notificationCategoryType}",
                Description = description,
                PrimaryAction = okAction,
                SecondaryAction = backToSettingsAction
            },
            NotificationModel = new NotificationModel
            {
                CategoryType = notificationCategoryType,
                Type = notificationType,
                MainText =
                    $"Product: {productType}, type: {notificationType}, category {notificationCategoryType}",
                Description = description,
                PrimaryAction = okAction,
                SecondaryAction = backToSettingsAction,
                IsSuggestToTurnOffFeatureEnabled = isTurnOffEnabled
            },
            ProductType = productType
        };
    }
}
