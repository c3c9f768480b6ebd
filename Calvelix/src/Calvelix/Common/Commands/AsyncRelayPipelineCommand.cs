/*
 * Wraps a CommunityToolkit AsyncRelayCommand so that each run first awaits every queued
 * pre-execute action in the order it was added, then the supplied delegate, then every queued
 * post-execute action. All command members pass straight through to the inner command. Its
 * PropertyChanged and CanExecuteChanged events are raised again with this wrapper as the sender.
 * Actions can be added after construction because the wrapped lambda reads the queues only when it
 * runs.
 */
using System.Collections.Concurrent;
using System.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Calvelix.Common.Commands;

public class AsyncRelayPipelineCommand : IAsyncRelayPipelineCommand
{
    /// <summary>
    /// Actions are never dequeued, so each one runs on every execution. A concurrent queue keeps
    /// insertion order and lets actions be enqueued while a run is iterating, which sees a snapshot
    /// taken when the loop starts.
    /// </summary>
    private readonly ConcurrentQueue<Func<Task>> _preExecuteActions = [];
    private readonly ConcurrentQueue<Func<Task>> _postExecuteActions = [];
    private readonly IAsyncRelayCommand _command;

    public AsyncRelayPipelineCommand(Func<Task> execute)
    {
        _command = new AsyncRelayCommand(ExecuteWithPipelineActions(execute));
        _command.PropertyChanged += OnCommandPropertyChanged;
        _command.CanExecuteChanged += OnCanExecuteChanged;
    }

    public AsyncRelayPipelineCommand(Func<Task> execute, AsyncRelayCommandOptions commandOptions)
    {
        _command = new AsyncRelayCommand(ExecuteWithPipelineActions(execute), commandOptions);
        _command.PropertyChanged += OnCommandPropertyChanged;
        _command.CanExecuteChanged += OnCanExecuteChanged;
    }

    public AsyncRelayPipelineCommand(Func<Task> execute, Func<bool> canExecute)
    {
        _command = new AsyncRelayCommand(ExecuteWithPipelineActions(execute), canExecute);
        _command.PropertyChanged += OnCommandPropertyChanged;
        _command.CanExecuteChanged += OnCanExecuteChanged;
    }

    public event EventHandler? CanExecuteChanged;
    public event PropertyChangedEventHandler? PropertyChanged;

    public bool CanExecute(object? parameter)
    {
        return _command.CanExecute(parameter);
    }

    public void Execute(object? parameter)
    {
        _command.Execute(parameter);
    }

    public void NotifyCanExecuteChanged()
    {
        _command.NotifyCanExecuteChanged();
    }

    public Task ExecuteAsync(object? parameter)
    {
        return _command.ExecuteAsync(parameter);
    }

    public void Cancel()
    {
        _command.Cancel();
    }

    public Task ExecutionTask => _command.ExecutionTask;
    public bool CanBeCanceled => _command.CanBeCanceled;
    public bool IsCancellationRequested => _command.IsCancellationRequested;
    public bool IsRunning => _command.IsRunning;

    public void AddPreExecuteAction(Func<Task> action) => _preExecuteActions.Enqueue(action);
    public void AddPostExecuteAction(Func<Task> action) => _postExecuteActions.Enqueue(action);

    /// <summary>
    /// Each step is awaited in turn. If a pre-action throws, neither the main delegate nor any
    /// post-action runs. If the main delegate throws, no post-action runs.
    /// </summary>
    private Func<Task> ExecuteWithPipelineActions(Func<Task> execute)
    {
        return async () =>
        {
            await ExecuteActions(_preExecuteActions);
            await execute();
            await ExecuteActions(_postExecuteActions);
        };
    }

    private static async Task ExecuteActions(IReadOnlyCollection<Func<Task>> actions)
    {
        foreach (var action in actions)
        {
            await action();
        }
    }

    /// <summary>
    /// The sender is replaced with this wrapper so that listeners see the object they subscribed to
    /// rather than the inner command.
    /// </summary>
    private void OnCanExecuteChanged(object? s, EventArgs e) => CanExecuteChanged?.Invoke(this, e);
    private void OnCommandPropertyChanged(object? s, PropertyChangedEventArgs e) => PropertyChanged?.Invoke(this, e);
}
