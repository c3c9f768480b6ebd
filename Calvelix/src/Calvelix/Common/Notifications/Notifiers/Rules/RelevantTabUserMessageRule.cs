/*
 * Sends messages about a product the user is not currently viewing to Notification. General
 * messages get Dialog, and those for the visible product go to the next rule, or get Dialog at the
 * chain's end.
 */
using System.Threading.Tasks;
using Calvelix.Common.Models;
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Calvelix.Common.Notifications.Mappers;
using Calvelix.Common.Notifications.Models;
using Calvelix.Routing;
using Calvelix.Routing.Models;

namespace Calvelix.Common.Notifications.Notifiers.Rules;

public class RelevantTabUserMessageRule : IUserNotifierRule
{
	private readonly IUserNotifierRule? _nextRule;

	private readonly IGlobalRouter _globalRouter;

	public RelevantTabUserMessageRule(IUserNotifierRule? nextRule, IGlobalRouter globalRouter)
	{
		_nextRule = nextRule;
		_globalRouter = globalRouter;
	}

	public async Task<MessageType> GetMessageType(ProductType productType, NotificationCategoryType notificationCategory)
	{
		if (productType == ProductType.General)
		{
			return MessageType.Dialog;
		}
		if (!IsProductTabActive(productType))
		{
			return MessageType.Notification;
		}
		if (_nextRule != null)
		{
			return await _nextRule.GetMessageType(productType, notificationCategory);
		}
		return MessageType.Dialog;
	}

	private bool IsProductTabActive(ProductType productType)
	{
		// With a modal open, the router beneath it decides, so a modal over product X's view still
		// counts as X being active.
		RouterType routerType = (_globalRouter.IsRouterActive(RouterType.Modal) ? _globalRouter.GetPreviousRouterType() : _globalRouter.GetActiveRouterType());
		ProductType? routerProductType = ProductTypeMapper.GetProductType(routerType);
		// A General router names no product, so the active screen type is compared instead; a null
		// mapping never equals productType.
		if (routerProductType == ProductType.General)
		{
			return ProductTypeMapper.GetProductType(_globalRouter.GetActiveScreenType()) == productType;
		}
		return routerProductType == productType;
	}
}
