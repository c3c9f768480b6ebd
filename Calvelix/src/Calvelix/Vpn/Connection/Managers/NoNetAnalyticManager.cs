/*
 * Records a screen-view analytics event whenever a VpnHasNetworkChanged message reports that the
 * network is gone. Messages that report a network are ignored.
 */
using Caliburn.Micro;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Network.Events;
using Calvelix.Utilities;

namespace Calvelix.Vpn.Connection.Managers;

public class NoNetAnalyticManager : IHandle<VpnHasNetworkChanged>
{
	private readonly IAnalyticsController _analyticsController;

	public NoNetAnalyticManager(IAnalyticsController analyticsController)
	{
		_analyticsController = analyticsController;
	}

	public Task HandleAsync(VpnHasNetworkChanged message, CancellationToken cancellationToken)
	{
		if (message.HasNetwork)
		{
			return Task.CompletedTask;
		}

		// The analytics call is not awaited, so the handler returns a completed task at once.
		_analyticsController.TriggerScreenViewEvent(
			"Notification",
			"nonet",
			1).Forget();

		return Task.CompletedTask;
	}
}
