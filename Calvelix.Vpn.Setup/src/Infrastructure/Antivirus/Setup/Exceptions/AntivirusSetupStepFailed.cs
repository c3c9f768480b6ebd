/*
 * Plain exception type that adds no members beyond the base Exception's message and optional
 * inner-exception constructors.
 */
using System;

namespace Calvelix.Infrastructure.Antivirus.Setup.Exceptions;

public class AntivirusSetupStepFailed : Exception
{
    public AntivirusSetupStepFailed(string message)
        : base(message)
    {
    }

    public AntivirusSetupStepFailed(string message, Exception exception)
        : base(message, exception)
    {
    }
}
