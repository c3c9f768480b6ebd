/*
 * Reads a Result's value only when it succeeded; a failed CIM query called with an empty list as
 * the default yields that empty list.
 */
using FluentResults;

namespace BrivaRia.Utilities;

public static class FluentResultExtension
{
    public static T GetValueOrDefault<T>(this Result<T> result, T defaultValue)
    {
        return result.IsSuccess ? result.Value : defaultValue;
    }
}
