/*
 * Exception that keeps the HTTP status code next to its message, so catchers can branch on the
 * status code.
 */
using System.Net;

namespace Calvelix.Service.Features.WebContentBlocker.Exceptions;

public class DataSyncException(HttpStatusCode statusCode, string message) : Exception(message)
{
    public HttpStatusCode StatusCode { get; } = statusCode;
}
