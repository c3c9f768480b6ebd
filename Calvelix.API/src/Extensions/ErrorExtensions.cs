using System.Net;
using FluentResults;
using Calvelix.API.Errors;

namespace Calvelix.API.Extensions;

public static class ErrorExtensions
{
    /// <summary>
    /// Compares only the first HttpError, while HasHttpErrorWith checks every one. A list without
    /// an HttpError gives false.
    /// </summary>
    public static bool HasStatusCode(this IEnumerable<IError> errors, HttpStatusCode statusCode) =>
        errors.FirstOrDefaultHttpError()?.StatusCode == statusCode;

    /// <summary>
    /// A null error list gives null instead of throwing.
    /// </summary>
    public static HttpError? FirstOrDefaultHttpError(this IEnumerable<IError> errors) =>
        errors?.OfType<HttpError>().FirstOrDefault();

    public static bool HasHttpErrorWith(this IResultBase result, HttpStatusCode statusCode) =>
        result.Errors.OfType<HttpError>().Any(e => e.StatusCode == statusCode);

    /// <summary>
    /// The messages of the errors and of their causes, joined for a log line or a report.
    /// </summary>
    public static string ToErrorString(this IEnumerable<IError> errors) =>
        string.Join("; ", (errors ?? Enumerable.Empty<IError>()).Select(ToErrorString));

    /// <summary>
    /// Recurses into causes: an error "A" caused by "B" prints "A (B)".
    /// </summary>
    private static string ToErrorString(IError error) =>
        error.Reasons.Count == 0
            ? error.Message
            : $"{error.Message} ({string.Join("; ", error.Reasons.Select(ToErrorString))})";
}
