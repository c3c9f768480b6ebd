/*
 * Exception for diagnostics failures, with a message and optionally the causing exception.
 */
namespace BrivaRia.Exceptions;

public class DiagnosticsException : Exception
{
    public DiagnosticsException(string message)
        : base(message)
    {
    }

    public DiagnosticsException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
