/*
 * Carries the full diagnostics id, which DiagnosticsSentWithIdViewModel shortens before showing
 * it.
 */
namespace BrivaRia.Home.Messages;

public class ShowDiagnosticsSentWithIdMessage(string diagnosticsId)
{
    public string DiagnosticsId { get; private set; } = diagnosticsId;
}
