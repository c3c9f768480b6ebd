/*
 * Writes one Error entry to the "FeatureStatus" logger when a product issue is reported, joining
 * the issue text with the on/off state of each feature. The states come from a
 * GetFeatureStatusInfoQuery sent through MediatR, which FeatureStatusQueriesHandler answers.
 */
using Calvelix.Common.FeatureStatusDiagnostics.Queries;
using System.Globalization;
using System.ComponentModel;
using System.Text;
using MediatR;
using NLog;
using Calvelix.Common.Logging.Providers;
using Calvelix.Common.Models;

namespace Calvelix.Common.FeatureStatusDiagnostics.Logging;

/// <summary>
/// Marks the literal log strings as not for localization.
/// </summary>
[Localizable(false)]
public class FeatureStatusLogger : IFeatureStatusLogger
{
    private readonly ILogger _featureStatusLogger;
    private readonly IMediator _mediator;

    public FeatureStatusLogger(ILoggerProvider loggerProvider, IMediator mediator)
    {
        _mediator = mediator;
        _featureStatusLogger = loggerProvider.GetLogger("FeatureStatus");
    }

    public async Task LogProductIssueOccurred(ProductType productType, string issueMessage)
    {
        StringBuilder logStringBuilder = new();
        logStringBuilder.AppendLine(CultureInfo.InvariantCulture, $"Product issue occurred - Type: {productType}, Message: {issueMessage}");
        // The query is sent with CancellationToken.None, so it cannot be cancelled from here; the
        // issue line is already in the builder before it runs.
        Dictionary<string, bool> featureStatuses = await _mediator.Send(new GetFeatureStatusInfoQuery(), CancellationToken.None);
        
        LogFeatureStatuses(logStringBuilder, featureStatuses);
        
        _featureStatusLogger.Error(logStringBuilder.ToString());
    }

    private static void LogFeatureStatuses(StringBuilder stringBuilder, Dictionary<string, bool> featureStatuses)
    {
        stringBuilder.AppendLine(CultureInfo.InvariantCulture, $"Feature statuses:");
        
        foreach (KeyValuePair<string, bool> featureStatus in featureStatuses)
        {
            // Each entry becomes one line; for example, key X with true gives "Feature: X -
            // Status: On". An empty dictionary leaves only the two header lines.
            stringBuilder.AppendLine(CultureInfo.InvariantCulture, $"Feature: {featureStatus.Key} - Status: {MapFeatureStatus(featureStatus.Value)}");
        }
    }

    private static string MapFeatureStatus(bool isActive)
    {
        return isActive ? "On" : "Off";
    }
}
