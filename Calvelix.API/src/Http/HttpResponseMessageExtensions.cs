using FluentResults;
using Calvelix.API.Errors;
using Calvelix.API.Models;

namespace Calvelix.API.Http;

public static class HttpResponseMessageExtensions
{
    /// <summary>
    /// A success status gives Ok, any other an HttpError carrying the status.
    /// </summary>
    public static Result ToResult(this HttpResponseMessage response) =>
        response.IsSuccessStatusCode ? Result.Ok() : Result.Fail(new HttpError(response.StatusCode));

    /// <summary>
    /// A success status gives the body read as T, any other an HttpError carrying the status.
    /// </summary>
    public static async Task<Result<T>> ToResult<T>(this HttpResponseMessage response)
    {
        if (!response.IsSuccessStatusCode)
        {
            return Result.Fail<T>(new HttpError(response.StatusCode));
        }

        return Result.Ok(await response.Content.ReadAsJsonAsync<T>());
    }

    /// <summary>
    /// Keeps the status next to the body; the body is read only for a success status.
    /// </summary>
    public static async Task<ApiResponse<T>> ToApiResponse<T>(this HttpResponseMessage response)
    {
        var content = response.IsSuccessStatusCode ? await response.Content.ReadAsJsonAsync<T>() : default;
        return new ApiResponse<T>(response.StatusCode, content);
    }
}
