using FluentResults;

namespace Calvelix.API.Errors;

/// <summary>
/// The request got no answer at all, for example because there is no network.
/// </summary>
public class NetworkUnreachableError : Error
{
    public NetworkUnreachableError() : base("The API could not be reached")
    {
    }
}
