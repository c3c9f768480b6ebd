using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FluentResults;
using Newtonsoft.Json;

namespace Calvelix.Utilities;

public static class StringCollectionExtensions
{
    public static bool ContainsIgnoringCase(this IEnumerable<string> values, string value) =>
        values.Any(v => string.Equals(v, value, StringComparison.OrdinalIgnoreCase));
}

public static class JsonStringExtensions
{
    /// <summary>
    /// The deserialized object, or default when the text is empty or not valid JSON of that type.
    /// </summary>
    public static T DeserializeObjectOrDefault<T>(this string json)
    {
        if (string.IsNullOrWhiteSpace(json))
        {
            return default;
        }

        try
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
        catch (JsonException)
        {
            return default;
        }
    }
}

public static class ResultErrorExtensions
{
    public static Exception GetFirstExceptionOrNull(this IResultBase result) =>
        result.Errors.OfType<ExceptionalError>().FirstOrDefault()?.Exception;

    public static bool HasExceptionType<TException>(this IEnumerable<IError> errors) where TException : Exception =>
        errors.OfType<ExceptionalError>().Any(error => error.Exception is TException);

    /// <summary>
    /// The result without its value.
    /// </summary>
    public static async Task<Result> AsResultAsync<T>(this Task<Result<T>> resultTask) => (await resultTask).ToResult();
}

public static class TimeoutExtensions
{
    /// <summary>
    /// The timeout of a retry numbered from 1 (index 0 is the first attempt's); retries past the
    /// end keep the last timeout.
    /// </summary>
    public static TimeSpan GetTimeoutByRetryNr(this TimeSpan[] timeouts, int retryNr) =>
        timeouts[Math.Clamp(retryNr, 0, timeouts.Length - 1)];
}

public static class ResultTaskExtensions
{
    public static async Task<Result<TOut>> MapAsync<TIn, TOut>(this Task<Result<TIn>> resultTask, Func<TIn, TOut> map) =>
        (await resultTask).Map(map);
}
