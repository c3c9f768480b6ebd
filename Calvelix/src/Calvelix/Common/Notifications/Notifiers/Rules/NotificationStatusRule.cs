/*
 * One link in a chain of message-type rules: a category disabled in the settings provider yields
 * Dialog, and an enabled one is passed to the next rule.
 */
using System.Threading.Tasks;
using Calvelix.Common.Models;
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Calvelix.Common.Notifications.CustomNotifications.Providers;
using Calvelix.Common.Notifications.Models;

namespace Calvelix.Common.Notifications.Notifiers.Rules;

public class NotificationStatusRule : IUserNotifierRule
{
	private readonly INotificationSettingsProvider _settingsProvider;

	private readonly IUserNotifierRule? _nextRule;

	public NotificationStatusRule(IUserNotifierRule? nextRule, INotificationSettingsProvider settingsProvider)
	{
		_nextRule = nextRule;
		_settingsProvider = settingsProvider;
	}

	public async Task<MessageType> GetMessageType(ProductType productType, NotificationCategoryType notificationCategory)
	{
		// The setting is awaited before the null check, so it is read even at the chain's end,
		// where the answer is Dialog regardless.
		if (await _settingsProvider.IsEnabled(notificationCategory) && _nextRule != null)
		{
			return await _nextRule.GetMessageType(productType, notificationCategory);
		}
		return MessageType.Dialog;
	}
}
