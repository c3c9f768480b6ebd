/*
 * Exception type shaped like AntivirusSetupStepFailed, but as a separate type it can be caught
 * apart from it.
 */
using System;

namespace Calvelix.Infrastructure.Antivirus.Setup.Exceptions;

public class InvalidInstallerException : Exception
{
    public InvalidInstallerException(string message)
        : base(message)
    {
    }

    /// <summary>
    /// Passes the cause to the base class as InnerException, which keeps its own stack trace.
    /// </summary>
    public InvalidInstallerException(string message, Exception exception)
        : base(message, exception)
    {
    }
}
