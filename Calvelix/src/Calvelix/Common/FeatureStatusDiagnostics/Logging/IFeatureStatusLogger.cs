/*
 * Logs an issue message against a product type, asynchronously.
 */
using Calvelix.Common.Models;

namespace Calvelix.Common.FeatureStatusDiagnostics.Logging;

public interface IFeatureStatusLogger
{
    Task LogProductIssueOccurred(ProductType productType, string issueMessage);
}
