using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FluentResults;

namespace Calvelix.Utilities;

/// <summary>
/// Runs an action on the success or the failure of a FluentResults result and hands the result
/// on, so that calls can be chained. The failure actions get the result's errors.
/// </summary>
public static class ResultExtensions
{
    /// <summary>
    /// The value on success, defaultValue on failure (where reading Value would throw).
    /// </summary>
    public static T GetValueOrDefault<T>(this Result<T> result, T defaultValue) =>
        result.IsSuccess ? result.Value : defaultValue;

    /// <summary>
    /// The value on success, default(T) on failure.
    /// </summary>
    public static T GetValueOrDefault<T>(this Result<T> result) =>
        result.IsSuccess ? result.Value : default!;

    /// <summary>
    /// The action runs only on success. An exception from it propagates, and the chain stops there.
    /// </summary>
    public static Result<T> OnSuccess<T>(this Result<T> result, Action<T> action)
    {
        if (result.IsSuccess)
            action(result.Value);

        return result;
    }

    /// <summary>
    /// This overload is async despite its name; OnSuccessAsync with a value forwards here.
    /// </summary>
    public static async Task<Result<T>> OnSuccess<T>(this Result<T> result, Func<T, Task> action)
    {
        if (result.IsSuccess)
            await action(result.Value);

        return result;
    }

    public static Result OnSuccess(this Result result, Action action)
    {
        if (result.IsSuccess)
            action();

        return result;
    }

    /// <summary>
    /// The overloads differ by the action's parameters: e =&gt; ... gets the errors, () =&gt; ...
    /// does not.
    /// </summary>
    public static Result<T> OnFailure<T>(this Result<T> result, Action<List<IError>> action)
    {
        if (result.IsFailed)
            action(result.Errors);

        return result;
    }

    /// <summary>
    /// For actions that only need to know that a failure happened.
    /// </summary>
    public static Result<T> OnFailure<T>(this Result<T> result, Action action)
    {
        if (result.IsFailed)
            action();

        return result;
    }

    public static Result OnFailure(this Result result, Action<List<IError>> action)
    {
        if (result.IsFailed)
            action(result.Errors);

        return result;
    }

    public static Result OnFailure(this Result result, Action action)
    {
        if (result.IsFailed)
            action();

        return result;
    }

    /// <summary>
    /// The same as the async OnSuccess overload above, under the Async name.
    /// </summary>
    public static Task<Result<T>> OnSuccessAsync<T>(this Result<T> result, Func<T, Task> action) =>
        result.OnSuccess(action);

    /// <summary>
    /// The action ignores the value and runs only on success.
    /// </summary>
    public static async Task<Result<T>> OnSuccessAsync<T>(this Result<T> result, Func<Task> action)
    {
        if (result.IsSuccess)
            await action();

        return result;
    }

    public static async Task<Result> OnSuccessAsync(this Result result, Func<Task> action)
    {
        if (result.IsSuccess)
            await action();

        return result;
    }

    public static async Task<Result<T>> OnFailureAsync<T>(this Result<T> result, Func<List<IError>, Task> action)
    {
        if (result.IsFailed)
            await action(result.Errors);

        return result;
    }

    public static async Task<Result<T>> OnFailureAsync<T>(this Result<T> result, Func<Task> action)
    {
        if (result.IsFailed)
            await action();

        return result;
    }

    public static async Task<Result> OnFailureAsync(this Result result, Func<List<IError>, Task> action)
    {
        if (result.IsFailed)
            await action(result.Errors);

        return result;
    }

    public static async Task<Result> OnFailureAsync(this Result result, Func<Task> action)
    {
        if (result.IsFailed)
            await action();

        return result;
    }

    /// <summary>
    /// The task-based overloads await the result first, so a faulted task throws here before any
    /// action runs.
    /// </summary>
    public static async Task<Result<T>> OnSuccessAsync<T>(this Task<Result<T>> resultTask, Func<T, Task> action) =>
        await (await resultTask).OnSuccessAsync(action);

    public static async Task<Result> OnSuccessAsync(this Task<Result> resultTask, Func<Task> action) =>
        await (await resultTask).OnSuccessAsync(action);

    /// <summary>
    /// An action that throws ends the chain with its own exception, and no result is returned.
    /// </summary>
    public static async Task<Result<T>> OnFailureAsync<T>(this Task<Result<T>> resultTask, Func<List<IError>, Task> action) =>
        await (await resultTask).OnFailureAsync(action);

    public static async Task<Result<T>> OnFailureAsync<T>(this Task<Result<T>> resultTask, Func<Task> action) =>
        await (await resultTask).OnFailureAsync(action);

    public static async Task<Result> OnFailureAsync(this Task<Result> resultTask, Func<List<IError>, Task> action) =>
        await (await resultTask).OnFailureAsync(action);

    public static async Task<Result> OnFailureAsync(this Task<Result> resultTask, Func<Task> action) =>
        await (await resultTask).OnFailureAsync(action);
}
