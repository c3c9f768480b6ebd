/*
 * Identity mapper that forwards AppSplitTunnelStatusChanged events to hub clients as the same
 * object, unchanged.
 */
using Calvelix.ServiceContracts.SplitTunneling;

namespace Calvelix.Service.Messaging.Mappers;

public class AppSplitTunnelStatusChangedMapper : VpnEventMapper<AppSplitTunnelStatusChanged, AppSplitTunnelStatusChanged>
{
	protected override AppSplitTunnelStatusChanged MapInternal(AppSplitTunnelStatusChanged @event)
	{
		return @event;
	}
}
