/*
 * Declares diagnostics collection by tag and description and a feature status query. Both return
 * FluentResults Result types, and a completion event carries a string.
 */
using FluentResults;
using Calvelix.ServiceContracts.Diagnostics.Models;
using System;
using System.Threading.Tasks;

namespace Calvelix.Domain.Settings
{
    public interface IDiagnosticsClient
    {
        event EventHandler<string> OnDiagnosticsCollectionCompleted;

        Task<Result> CollectDiagnostics(string tag, string description);

        Task<Result<FeatureStatus>> GetFeatureStatus();
    }
}
