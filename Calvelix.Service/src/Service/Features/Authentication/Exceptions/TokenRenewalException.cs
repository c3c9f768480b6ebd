namespace Calvelix.Service.Features.Authentication.Exceptions;

/// <summary>
/// Thrown by RenewTokenCommandHandler when the API refuses or fails to renew the token.
/// </summary>
public class TokenRenewalException : Exception
{
    public TokenRenewalException(string message) : base(message)
    {
    }

    public TokenRenewalException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
