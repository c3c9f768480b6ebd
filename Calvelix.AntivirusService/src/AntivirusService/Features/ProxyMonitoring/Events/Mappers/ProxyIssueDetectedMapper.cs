/*
 * Maps the internal ProxyIssueDetected event to the contracts event of the same name, converting
 * its issue type through ToExternal.
 */
using Calvelix.AntivirusService.Features.ProxyMonitoring.Models.Mappers;
using Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.ProxyMonitoring.Events.Mappers;

public class ProxyIssueDetectedMapper : EventMapper<ProxyIssueDetected, Contracts.ProxyMonitoring.Events.ProxyIssueDetected>
{
	protected override Contracts.ProxyMonitoring.Events.ProxyIssueDetected MapInternal(ProxyIssueDetected @event)
	{
		return new Contracts.ProxyMonitoring.Events.ProxyIssueDetected()
		{
			IssueType = @event.IssueType.ToExternal(),
		};
	}
}
