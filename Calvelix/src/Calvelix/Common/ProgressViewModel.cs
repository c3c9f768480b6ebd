/*
 * Exposes a bindable IsInProgress flag: Start raises it and awaits an action, and either Finish or
 * a thrown exception lowers it.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using NLog;

namespace Calvelix.Common;

public class ProgressViewModel : PropertyChangedBase
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    private bool _isInProgress;

    public bool IsInProgress
    {
        get => _isInProgress;
        private set => Set(ref _isInProgress, value);
    }

    public async Task Start(Func<Task> action)
    {
        try
        {
            IsInProgress = true;
            await action();
        }
        catch (Exception e)
        {
            // The exception is logged and swallowed, so the caller awaiting Start never sees the
            // failure.
            IsInProgress = false;
            _logger.Error(e);
        }
    }

    public void Finish()
    {
        IsInProgress = false;
    }
}
