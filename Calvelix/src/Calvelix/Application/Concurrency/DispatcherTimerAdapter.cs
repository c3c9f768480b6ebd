using System.Windows.Threading;
using NLog;
using Calvelix.Domain.Concurrency;

namespace Calvelix.Application.Concurrency;

/// <summary>
/// Runs the handler on the UI thread's dispatcher at each interval. A handler that throws is
/// logged and the timer keeps running.
/// </summary>
public class DispatcherTimerAdapter : ITimerObsolete, Calvelix.Domain.Concurrency.ITimer
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    private readonly DispatcherTimer _timer = new();
    private Func<Task> _asyncHandler;

    public DispatcherTimerAdapter()
    {
        _timer.Tick += async (_, _) => await RunHandler();
    }

    public bool IsRunning => _timer.IsEnabled;

    public void Start(TimeSpan interval, Func<Task> asyncHandler, bool executeAtStart = false)
    {
        _timer.Stop();
        _asyncHandler = asyncHandler;
        _timer.Interval = interval;
        _timer.Start();

        if (executeAtStart)
        {
            _ = RunHandler();
        }
    }

    public void Stop()
    {
        _timer.Stop();
    }

    private async Task RunHandler()
    {
        try
        {
            await _asyncHandler();
        }
        catch (Exception e)
        {
            _logger.Error(e, "Timer handler failed");
        }
    }
}
