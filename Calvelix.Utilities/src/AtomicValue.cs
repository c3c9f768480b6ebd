namespace Calvelix.Utilities;

/// <summary>
/// A synchronised structure 
/// </summary>
/// <typeparam name="T">Value type</typeparam>
public class AtomicValue<T>
{
    /// <summary>
    /// Initialize a new instance of <see cref="AtomicValue{T}"/> with zero/empty initial value
    /// </summary>
    public AtomicValue()
        : this(default(T)!)
    {
    }

    /// <summary>
    /// Private lock object so outside code cannot lock on this instance and block updates.
    /// </summary>
    private readonly object _sync = new();

    /// <summary>
    /// Initialize a new instance of <see cref="AtomicValue{T}"/>
    /// </summary>
    /// <param name="initialValue">Initial value</param>
    public AtomicValue(T initialValue)
    {
        // Null is allowed here, and Equals handles null on either side.
        Value = initialValue;
    }

    /// <summary>
    /// Get a current synchronized value
    /// </summary>
    public T Value { get; private set; }

    /// <summary>
    /// Replace the current value under a lock when it differs from the given one
    /// </summary>
    /// <param name="value">Value to update if value has been changed</param>
    /// <returns>True when the value has been updated. End false if it has not been changed</returns>
    public bool UpdateIfDifferent(T value)
    {
        // Let's try with readonly (no locks)
        if (Equals(Value, value)) return false;

        // Lock only serialises writers; readers see Value without locking, so a read may be stale.
        lock (_sync)
        {
            // double check and update only once on a given state
            if (Equals(Value, value)) return false;

            // Reached only when the value still differs under the lock, so concurrent callers with
            // the same value yield exactly one true.
            Value = value;

            return true;
        }
    }
}
