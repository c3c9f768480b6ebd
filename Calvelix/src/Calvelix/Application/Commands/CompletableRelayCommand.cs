using System;
using System.Windows.Input;

namespace Calvelix.Application.Commands;

/// <summary>
/// A command that starts work which finishes later: once run, it cannot be run again until
/// Complete is called.
/// </summary>
public class CompletableRelayCommand : ICommand
{
    private readonly Action<object?> _execute;
    private bool _isRunning;

    public CompletableRelayCommand(Action<object?> execute)
    {
        _execute = execute ?? throw new ArgumentNullException(nameof(execute));
    }

    public event EventHandler? CanExecuteChanged;

    public bool CanExecute(object? parameter) => !_isRunning;

    public void Execute(object? parameter)
    {
        if (_isRunning)
        {
            return;
        }

        SetIsRunning(true);
        _execute(parameter);
    }

    public void Complete() => SetIsRunning(false);

    private void SetIsRunning(bool isRunning)
    {
        _isRunning = isRunning;
        CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }
}
