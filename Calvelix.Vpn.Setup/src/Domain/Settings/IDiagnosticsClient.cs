/*
 * Declares async diagnostics collection by tag and description, with a completion event carrying a
 * string.
 */
using System;
using System.Threading.Tasks;

namespace Calvelix.Domain.Settings
{
    public interface IDiagnosticsClient
    {
        Task CollectDiagnostics(string tag, string description);

        event EventHandler<string> OnDiagnosticsCollectionCompleted;
    }
}
