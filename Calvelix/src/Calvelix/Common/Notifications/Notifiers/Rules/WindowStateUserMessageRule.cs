/*
 * Sends every message to Notification while the application window lacks focus; when it has focus
 * the decision passes to the next rule, or is Dialog at the chain's end.
 */
using System.Threading.Tasks;
using Calvelix.Application.AppWindowState;
using Calvelix.Common.Models;
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Calvelix.Common.Notifications.Models;

namespace Calvelix.Common.Notifications.Notifiers.Rules;

public class WindowStateUserMessageRule : IUserNotifierRule
{
	private readonly IAppFocusStateObserver _appFocusesStateObserver;

	private readonly IUserNotifierRule? _nextRule;

	public WindowStateUserMessageRule(IUserNotifierRule? nextRule, IAppFocusStateObserver appFocusStateObserver)
	{
		_appFocusesStateObserver = appFocusStateObserver;
		_nextRule = nextRule;
	}

	public async Task<MessageType> GetMessageType(ProductType productType, NotificationCategoryType notificationCategory)
	{
		// Only NotFocused switches to Notification; any other focus state falls through to the
		// next rule.
		if (_appFocusesStateObserver.FocusState == AppFocusState.NotFocused)
		{
			return MessageType.Notification;
		}
		if (_nextRule != null)
		{
			return await _nextRule.GetMessageType(productType, notificationCategory);
		}
		return MessageType.Dialog;
	}
}
