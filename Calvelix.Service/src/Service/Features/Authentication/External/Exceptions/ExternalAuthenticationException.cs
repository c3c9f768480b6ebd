using Calvelix.ServiceContracts.Authentication.Models;

namespace Calvelix.Service.Features.Authentication.External.Exceptions;

/// <summary>
/// An external login that ended with the given error.
/// </summary>
public class ExternalAuthenticationException : Exception
{
    public ExternalAuthenticationException(ExternalLoginError error, string? message = null)
        : base(message ?? error.ToString())
    {
        Error = error;
    }

    public ExternalLoginError Error { get; }
}
