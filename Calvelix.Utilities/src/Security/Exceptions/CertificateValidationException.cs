/*
 * Exception type that only passes its message to the base Exception, nothing more.
 */
using System;

namespace Calvelix.Utilities.Security.Exceptions
{
    public class CertificateValidationException : Exception
    {
        public CertificateValidationException(string message) : base(message)
        {
        }
    }
}
