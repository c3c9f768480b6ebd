/*
 * Carries the exception text that ResetWarningModalViewModel publishes when a reset fails with
 * DiagnosticsException.
 */
namespace BrivaRia.Home.Messages;

public sealed class ShowResetFailureMessage(string message)
{
    public string ErrorMessage { get; } = message;
}
