/*
 * Base for trackers that expose their state as a read-only reactive property and replace it only
 * through updater functions that run one at a time.
 */
using System;
using System.Threading.Tasks;
using Reactive.Bindings;
using Calvelix.Utilities;

namespace Calvelix.Common.StateTracking;

public abstract class StateTrackerBase<T> : IStateTracker<T> where T : IState
{
    private readonly ReactivePropertySlim<T> _state;
    private readonly AsyncLock _lock = new();

    protected StateTrackerBase(T initialState)
    {
        _state = new ReactivePropertySlim<T>(initialState);
    }

    public void Dispose()
    {
        _state.Dispose();
    }

    public IReadOnlyReactiveProperty<T> State => _state;

    protected async Task UpdateState(Func<T, Task<T>> updateState)
    {
        // The lock stays held across the awaited updater, so concurrent updates queue and each one
        // receives the value the previous one wrote.
        using var _ = await _lock.LockAsync();
        _state.Value = await updateState(_state.Value);
    }

    protected async Task UpdateState(Func<T, T> updateState)
    {
        using var _ = await _lock.LockAsync();
        _state.Value = updateState(_state.Value);
    }
}
