using System.Net;
using FluentResults;

namespace Calvelix.API.Errors;

/// <summary>
/// A request that the API answered with a failure status.
/// </summary>
public class HttpError : Error
{
    public HttpError(HttpStatusCode statusCode) : base($"Request failed with status {(int)statusCode} ({statusCode})")
    {
        StatusCode = statusCode;
    }

    public HttpStatusCode StatusCode { get; }
}
