/*
 * The exception thrown when a named argument is not on the command line.
 */
using System;

namespace Calvelix.Vpn.Setup.Exceptions
{
    public class ArgumentMissingException : Exception
    {
        public ArgumentMissingException(string message) : base(message)
        {
        }
    }
}
