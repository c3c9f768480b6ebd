using FluentResults;

namespace Calvelix.API.Errors;

/// <summary>
/// The external login challenge was answered without a state to log in with.
/// </summary>
public class NoLoginCodeError : Error
{
    public NoLoginCodeError() : base("No login code was returned")
    {
    }
}
