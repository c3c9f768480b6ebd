/*
 * Exception type for an installer judged invalid, with an optional inner exception.
 */
using System;

// ReSharper disable once CheckNamespace
namespace Calvelix.Infrastructure.Antivirus.Setup.Exceptions;

public class InvalidInstallerException : Exception
{
    public InvalidInstallerException(string message) : base(message)
    {
        
    }

    public InvalidInstallerException(string message, Exception exception) : base(message, exception)
    {
        
    }
}
