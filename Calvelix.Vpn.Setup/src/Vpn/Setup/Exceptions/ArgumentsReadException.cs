/*
 * Exception type that pairs a message with the inner exception that caused it; its only
 * constructor requires both.
 */
namespace Calvelix.Vpn.Setup.Exceptions;

public class ArgumentsReadException : Exception
{
    public ArgumentsReadException(string message, Exception inner)
        : base(message, inner)
    {
    }
}
