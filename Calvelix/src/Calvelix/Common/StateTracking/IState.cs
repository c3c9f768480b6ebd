namespace Calvelix.Common.StateTracking;

/// <summary>
/// A state that a state tracker publishes: an immutable record that is replaced, not changed.
/// </summary>
public interface IState
{
}
