/*
 * Exception type for diagnostics failures, carrying a message and, optionally, the exception that
 * caused it.
 */
using System;

namespace BrivaRia.Exceptions
{
    public class DiagnosticsException : Exception
    {

        public DiagnosticsException(string message)
            : base(message) { }

        public DiagnosticsException(string message, Exception innerException)
            : base(message, innerException) { }
    }
}
