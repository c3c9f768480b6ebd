using System;
using System.Threading.Tasks;

namespace Calvelix.Utilities;

/// <summary>
/// Runs a task up to timesToRetry times in all. An exception that onWhichToRetry accepts is logged
/// and the task runs again after msToSleepInBetween; any other exception reaches the caller.
/// </summary>
public class Retry<T>
{
    private readonly int _timesToRetry;
    private readonly int _msToSleepInBetween;
    private readonly Func<Exception, bool> _onWhichToRetry;
    private readonly Action<Exception, string> _logAction;
    private readonly Func<Task<T>> _task;

    public Retry(int timesToRetry, int msToSleepInBetween, Func<Exception, bool> onWhichToRetry, Action<Exception, string> logAction, Func<Task<T>> task)
    {
        _timesToRetry = timesToRetry;
        _msToSleepInBetween = msToSleepInBetween;
        _onWhichToRetry = onWhichToRetry;
        _logAction = logAction;
        _task = task;
    }

    /// <summary>
    /// Returns the task's result, or fallback once every attempt has failed.
    /// </summary>
    public async Task<T> FallbackIfAllRetriesFail(T fallback = default)
    {
        for (var attempt = 1; attempt <= _timesToRetry; attempt++)
        {
            try
            {
                return await _task();
            }
            catch (Exception exception) when (_onWhichToRetry(exception))
            {
                _logAction?.Invoke(exception, $"Attempt {attempt} of {_timesToRetry} failed: {exception.Message}");

                if (attempt < _timesToRetry && _msToSleepInBetween > 0)
                {
                    await Task.Delay(_msToSleepInBetween);
                }
            }
        }

        return fallback;
    }
}
