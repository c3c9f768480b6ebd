/*
 * Runs the injected proxy status check once per CheckProxyStatus call. When the result is an
 * issue, it publishes a ProxyIssueDetected event carrying the matching issue type, and the
 * analytics manager is one subscriber of that event.
 */
using Calvelix.AntivirusService.Features.ProxyMonitoring.Checks;
using Calvelix.AntivirusService.Features.ProxyMonitoring.Events;
using Calvelix.AntivirusService.Features.ProxyMonitoring.Models;
using Calvelix.Messaging;
using Calvelix.Utilities;

namespace Calvelix.AntivirusService.Features.ProxyMonitoring.Reporters;

public class AntivirusProxyStatusReporter : IAntivirusProxyStatusReporter
{
    private readonly IEventAggregator _eventAggregator;
    private readonly IProxyStatusCheck _proxyStatusCheck;


    public AntivirusProxyStatusReporter(IEventAggregator eventAggregator, IProxyStatusCheck proxyStatusCheck)
    {
        _eventAggregator = eventAggregator;
        _proxyStatusCheck = proxyStatusCheck;
    }


    public async Task CheckProxyStatus()
    {
        var proxyStatus = await _proxyStatusCheck.GetProxyStatus();

        // Connected and Unknown are both normal states and produce no event; only the other statuses
        // count as issues.
        if (proxyStatus is ProxyStatus.Connected or ProxyStatus.Unknown)
        {
            return;
        }

        // The event is published without a cancellation token, and the mapping runs before
        // publishing, so an unmapped status throws and nothing is sent.
        await _eventAggregator.PublishAsync(new ProxyIssueDetected
        {
            IssueType = MapProxyStatusToIssueType(proxyStatus)
        });
    }


    /// <summary>
    /// Only UnstableConnection and ProxyMisconfiguration have a matching issue type. Any other
    /// status that gets past the filter above, such as a newly added enum value, makes this throw
    /// out of CheckProxyStatus.
    /// </summary>
    private static ProxyIssueType MapProxyStatusToIssueType(ProxyStatus status) => status switch
    {
        ProxyStatus.UnstableConnection => ProxyIssueType.UnstableConnection,
        ProxyStatus.ProxyMisconfiguration => ProxyIssueType.ProxyMisconfiguration,
        _ => throw EnumExtensions.InvalidEnumException(status)
    };
}
