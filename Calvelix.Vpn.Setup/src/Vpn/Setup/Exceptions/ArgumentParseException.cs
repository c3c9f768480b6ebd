/*
 * The exception thrown when an argument's text cannot be read as the requested type.
 */
using System;

namespace Calvelix.Vpn.Setup.Exceptions
{
    public class ArgumentParseException : Exception
    {
        public ArgumentParseException(string message) : base(message)
        {
        }
    }
}
