using FluentResults;

namespace Calvelix.Service.Common.Exceptions;

public static class ResultErrorExtensions
{
    /// <summary>
    /// The first error's message, or an empty string when the result has no error.
    /// </summary>
    public static string GetFirstErrorMessageOrEmpty(this IResultBase result) =>
        result.Errors.FirstOrDefault()?.Message ?? string.Empty;
}
