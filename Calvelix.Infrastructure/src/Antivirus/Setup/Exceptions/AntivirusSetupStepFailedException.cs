/*
 * Exception type for a failed antivirus setup step, with an optional inner exception.
 */
using System;

// ReSharper disable once CheckNamespace
namespace Calvelix.Infrastructure.Antivirus.Setup.Exceptions;

public class AntivirusSetupStepFailedException : Exception
{
    public AntivirusSetupStepFailedException(string message) : base(message)
    {
        
    }

    public AntivirusSetupStepFailedException(string message, Exception exception) : base(message, exception)
    {
        
    }
}
