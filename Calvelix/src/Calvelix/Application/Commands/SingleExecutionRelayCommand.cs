using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Calvelix.Application.Commands;

/// <summary>
/// A command whose work runs once at a time: while it runs, the command cannot be run again.
/// </summary>
public class SingleExecutionRelayCommand : ICommand
{
    private readonly Func<Task> _execute;
    private bool _isExecuting;

    public SingleExecutionRelayCommand(Func<Task> execute)
    {
        _execute = execute ?? throw new ArgumentNullException(nameof(execute));
    }

    public event EventHandler? CanExecuteChanged;

    public bool CanExecute(object? parameter) => !_isExecuting;

    public async void Execute(object? parameter)
    {
        if (_isExecuting)
        {
            return;
        }

        SetIsExecuting(true);
        try
        {
            await _execute();
        }
        finally
        {
            SetIsExecuting(false);
        }
    }

    private void SetIsExecuting(bool isExecuting)
    {
        _isExecuting = isExecuting;
        CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }
}
