/*
 * Turns each ProxyIssueDetected event into an antivirus product-issue log entry that also records
 * the current feature statuses.
 */
using Caliburn.Micro;
using Calvelix.AntivirusService.Contracts.ProxyMonitoring.Events;
using Calvelix.Common.FeatureStatusDiagnostics.Logging;
using Calvelix.Common.Models;

namespace Calvelix.Common.FeatureStatusDiagnostics.ProcessManagers;

public class FeatureStatusDiagnosticsManager : IHandle<ProxyIssueDetected>
{
    private readonly IFeatureStatusLogger _featureStatusLogger;

    public FeatureStatusDiagnosticsManager(IEventAggregator eventAggregator, IFeatureStatusLogger featureStatusLogger)
    {
        _featureStatusLogger = featureStatusLogger;

        // The instance subscribes itself when it is constructed, so it gets events only once an
        // instance exists, and its handler runs on the publishing thread.
        eventAggregator.SubscribeOnPublishedThread(this);
    }

    public async Task HandleAsync(ProxyIssueDetected message, CancellationToken cancellationToken)
    {
        var issueMessage = $"Proxy issue detected: {message.IssueType}";
        await _featureStatusLogger.LogProductIssueOccurred(ProductType.Antivirus, issueMessage);
    }
}
