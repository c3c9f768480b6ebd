/*
 * Front end for showing messages to the user, either as a dialog through the dialog notifier or as
 * a custom notification. The ShowProductNotification and ShowOneOf methods first ask the injected
 * rule chain for a MessageType and act on the answer. ShowNotification, ShowDialog and
 * ShowProductDialog bypass the rules and show directly. Dialogs without a product are shown under
 * ProductType.General.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Calvelix.Common.Models;
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Calvelix.Common.Notifications.CustomNotifications.Notifiers;
using Calvelix.Common.Notifications.CustomNotifications.ViewModels;
using Calvelix.Common.Notifications.Dialogs.Models;
using Calvelix.Common.Notifications.Dialogs.Notifiers;
using Calvelix.Common.Notifications.Dialogs.ViewModels;
using Calvelix.Common.Notifications.Models;
using Calvelix.Common.Notifications.Notifiers.Rules;

namespace Calvelix.Common.Notifications.Notifiers;

public class UserNotifier : IUserNotifier
{
	private readonly IDialogNotifier _dialogNotifier;

	private readonly ICustomNotificationNotifier _customNotificationNotifier;

	/// <summary>
	/// Head of the rule chain; every rule-driven method makes exactly one GetMessageType call on it
	/// per request.
	/// </summary>
	private readonly IUserNotifierRule _userNotifierRule;

	public UserNotifier(IDialogNotifier dialogNotifier, ICustomNotificationNotifier customNotificationNotifier, IUserNotifierRule userNotifierRule)
	{
		_dialogNotifier = dialogNotifier;
		_customNotificationNotifier = customNotificationNotifier;
		_userNotifierRule = userNotifierRule;
	}

	public async Task ShowProductNotification<TNotification>(ProductType productType, NotificationCategoryType notificationCategoryType, params object[] notificationParameters) where TNotification : CustomNotificationViewModel
	{
		// Only a Notification answer shows anything; a Dialog answer makes the call finish without
		// showing a message at all.
		if (await _userNotifierRule.GetMessageType(productType, notificationCategoryType) == MessageType.Notification)
		{
			await _customNotificationNotifier.Show<TNotification>(notificationParameters);
		}
	}

	public async Task ShowProductNotification(ProductType productType, NotificationModel model)
	{
		// Same rule as the generic overload, with the category read from the model.
		if (await _userNotifierRule.GetMessageType(productType, model.CategoryType) == MessageType.Notification)
		{
			await _customNotificationNotifier.Show(model);
		}
	}

	/// <summary>
	/// Unlike ShowProductNotification, a Dialog answer here shows the model's dialog instead of
	/// dropping the message.
	/// </summary>
	public async Task ShowOneOf(UserNotificationModel userNotificationModel)
	{
		await ShowOneOfInternal(userNotificationModel);
	}

	public async Task ShowOneOf<TDialog, TNotification>(ParametrizedUserNotificationModel userNotificationModel) where TDialog : DialogViewModel where TNotification : CustomNotificationViewModel
	{
		await ShowOneOfInternal<TDialog, TNotification>(userNotificationModel);
	}

	/// <summary>
	/// The rule chain is not consulted, so the notification is shown whatever the rules would
	/// answer.
	/// </summary>
	public async Task ShowNotification(NotificationModel model)
	{
		await _customNotificationNotifier.Show(model);
	}

	public async Task ShowNotification<TNotification>(object[] notificationParameters) where TNotification : CustomNotificationViewModel
	{
		await _customNotificationNotifier.Show<TNotification>(notificationParameters);
	}

	/// <summary>
	/// Dialogs are never filtered by the rules; the product type is only passed on to the dialog
	/// notifier.
	/// </summary>
	public async Task ShowProductDialog<TDialog>(ProductType productType, object[] dialogParameters) where TDialog : DialogViewModel
	{
		await _dialogNotifier.Show<TDialog>(productType, dialogParameters);
	}

	public async Task ShowProductDialog(ProductType productType, DialogModel model)
	{
		await _dialogNotifier.Show(productType, model);
	}

	public async Task ShowDialog(DialogModel dialogModel)
	{
		await _dialogNotifier.Show(ProductType.General, dialogModel);
	}

	public async Task ShowDialog<TDialog>(object[] dialogParameters) where TDialog : DialogViewModel
	{
		await _dialogNotifier.Show<TDialog>(ProductType.General, dialogParameters);
	}

	public async Task Close<TDialog>() where TDialog : DialogViewModel
	{
		await _dialogNotifier.Close<TDialog>();
	}

	public async Task CloseById(string dialogId)
	{
		await _dialogNotifier.CloseById(dialogId);
	}

	private async Task ShowOneOfInternal(UserNotificationModel userNotificationModel)
	{
		// The category comes from NotificationModel even when a dialog ends up shown, so
		// NotificationModel must be non-null for both outcomes.
		MessageType messageType = await _userNotifierRule.GetMessageType(userNotificationModel.ProductType, userNotificationModel.NotificationModel.CategoryType);
		switch (messageType)
		{
		case MessageType.Dialog:
			await _dialogNotifier.Show(userNotificationModel.ProductType, userNotificationModel.DialogModel);
			break;
		case MessageType.Notification:
			await _customNotificationNotifier.Show(userNotificationModel.NotificationModel);
			break;
		default:
			// Any MessageType value other than the two handled, such as an out-of-range cast,
			// throws with its numeric value.
			throw new InvalidEnumArgumentException("messageType", (int)messageType, messageType.GetType());
		}
	}

	private async Task ShowOneOfInternal<TDialog, TNotification>(ParametrizedUserNotificationModel userNotificationModel) where TDialog : DialogViewModel where TNotification : CustomNotificationViewModel
	{
		// The parametrized model carries the category directly, so neither set of parameters is
		// needed to choose the outcome.
		MessageType messageType = await _userNotifierRule.GetMessageType(userNotificationModel.ProductType, userNotificationModel.NotificationCategoryType);
		switch (messageType)
		{
		case MessageType.Dialog:
			await _dialogNotifier.Show<TDialog>(userNotificationModel.ProductType, userNotificationModel.DialogParameters);
			break;
		case MessageType.Notification:
			await _customNotificationNotifier.Show<TNotification>(userNotificationModel.NotificationParameters);
			break;
		default:
			throw new InvalidEnumArgumentException("messageType", (int)messageType, messageType.GetType());
		}
	}
}
