/*
 * Wraps any exception in a DomainException, logs the original exception with the wrapper's
 * formatted message through the supplied action, and returns the wrapper for the caller to throw.
 */
using System;

namespace Calvelix.Domain.Errors
{
    public static class ExceptionExtensions
    {
        public static DomainException LogAndCreateAsDomainException(this Exception innerException,
            Action<Exception, string> logAction, DomainExceptionTypes domainExceptionType,
            params object[] domainExceptionAdditionalArgs)
        {
            var domainException = new DomainException(domainExceptionType, innerException, domainExceptionAdditionalArgs);
            logAction(innerException, domainException.Message);

            return domainException;
        }
    }
}
