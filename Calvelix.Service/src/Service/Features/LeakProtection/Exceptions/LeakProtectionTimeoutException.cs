/*
 * A plain Exception subclass whose only constructor takes a message.
 */
namespace Calvelix.Service.Features.LeakProtection.Exceptions;

public class LeakProtectionTimeoutException : Exception
{
    public LeakProtectionTimeoutException(string message) : base(message)
    {
    }
}
