/*
 * Callback contract with one method, which receives a string id for collected diagnostics.
 */
namespace Calvelix.ServiceContracts.Settings
{
    public interface IDiagnosticsServiceCallback
    {
        void DiagnosticsCollected(string id);
    }
}
