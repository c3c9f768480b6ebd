/*
 * Decides whether a new custom notification may be shown, given the one the manager is currently
 * displaying. ShouldShow allows it when nothing is showing or when it is unrelated to web
 * protection. Website-blocked notifications and generic notifications with a web-protection
 * context go to two helpers. These suppress the new notification while an exclusion request is
 * showing, or while a notification of the same kind with the same description is already up.
 */
using System.Threading.Tasks;
using TelleRen.NetProtection.Models;
using TelleRen.NetProtection.Notifications;
using Calvelix.Common.Notifications.CustomNotifications.Managers;
using Calvelix.Common.Notifications.CustomNotifications.Rules;
using Calvelix.Common.Notifications.CustomNotifications.ViewModels;

namespace TelleRen.NetProtection.Rules;

public class WebProtectionMatchingNotificationRule : ICustomNotificationNotifierRule
{
	private readonly ICustomNotificationManager _customNotificationManager;

	public WebProtectionMatchingNotificationRule(ICustomNotificationManager customNotificationManager)
	{
		_customNotificationManager = customNotificationManager;
	}

	/// <summary>
	/// Every result is returned as an already completed task. The null check comes first, so both
	/// helpers can assume there is a current notification.
	/// </summary>
	public Task<bool> ShouldShow(CustomNotificationViewModel notificationViewModel)
	{
		CustomNotificationViewModel currentNotification = _customNotificationManager.GetCurrentNotification();
		if (currentNotification == null)
		{
			return Task.FromResult(result: true);
		}
		if (notificationViewModel is WebsiteBlockedViewModel other)
		{
			return Task.FromResult(ShouldShowWebsiteBlocked(currentNotification, other));
		}
		if (notificationViewModel is GenericCustomNotificationViewModel genericCustomNotificationViewModel && genericCustomNotificationViewModel.NotificationContext is WebProtectionNotificationContext)
		{
			return Task.FromResult(ShouldShowGenericWebProtectionNotification(currentNotification, genericCustomNotificationViewModel));
		}
		return Task.FromResult(result: true);
	}

	private static bool ShouldShowGenericWebProtectionNotification(CustomNotificationViewModel viewModel, GenericCustomNotificationViewModel newNotification)
	{
		// Falls through to the exclusion-request check only when the current notification is not a
		// generic web-protection one.
		if (!(viewModel is GenericCustomNotificationViewModel { NotificationContext: WebProtectionNotificationContext } genericCustomNotificationViewModel))
		{
			if (viewModel is AddWebsiteToExclusionsRequestedViewModel)
			{
				return false;
			}
			return true;
		}
		// Example: a current description "X" and a new description "X" give false, so the
		// duplicate is not stacked; any other description gives true.
		return genericCustomNotificationViewModel.Description != newNotification.Description;
	}

	private static bool ShouldShowWebsiteBlocked(CustomNotificationViewModel viewModel, WebsiteBlockedViewModel newNotification)
	{
		return viewModel switch
		{
			WebsiteBlockedViewModel websiteBlockedViewModel => websiteBlockedViewModel.Description != newNotification.Description, 
			AddWebsiteToExclusionsRequestedViewModel _ => false, 
			_ => true, 
		};
	}
}
