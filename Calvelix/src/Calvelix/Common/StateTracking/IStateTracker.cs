/*
 * Exposes tracked state as a read-only ReactiveProperty; because T is covariant, a tracker of a
 * derived state converts to a tracker of its base.
 */
using Reactive.Bindings;

namespace Calvelix.Common.StateTracking;

public interface IStateTracker<out T> where T : IState
{
    IReadOnlyReactiveProperty<T> State { get; }
}
