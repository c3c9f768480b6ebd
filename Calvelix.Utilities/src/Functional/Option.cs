/*
 * Optional reference wrapper in which a null value means empty: None, the default struct,
 * Some(null) and the implicit conversion from null all give an empty option. Callers chain
 * WhenSome and WhenNone for side effects, each returning the option itself, and use Map or
 * MapOption to transform the value while keeping emptiness.
 */
namespace Calvelix.Utilities.Functional;

public struct Option<T> where T : class
{
    private readonly T _value;

    public static Option<T> None { get; } = new();

    public static Option<T> Some(T obj)
    {
        return new Option<T>(obj);
    }

    private Option(T value)
    {
        _value = value;
    }

    public bool HasValue => _value != null;

    public T Value
    {
        get
        {
            if (HasValue)
                return _value;
            
            // Reading Value from an empty option throws, so check HasValue or use
            // GetValueOrDefault.
            throw new InvalidOperationException();
        }
    }

    public Option<T> WhenSome(Action<T> action)
    {
        if (HasValue)
        {
            action(Value);
        }
        return this;
    }
    
    public async Task<Option<T>> WhenSome(Func<T, Task> action)
    {
        if (HasValue)
        {
            await action(Value);
        }
        return this;
    }

    public Option<T> WhenNone(Action action)
    {
        if (!HasValue)
        {
            action();
        }
        return this;
    }
    
    public async Task<Option<T>> WhenNone(Func<Task> action)
    {
        if (!HasValue)
        {
            await action();
        }
        return this;
    }

    public Option<TNew> Map<TNew>(Func<T, TNew> map) where TNew : class
    {
        if (!HasValue) return Option<TNew>.None;
        
        // The result converts implicitly, so a map that returns null yields an empty option.
        return map(Value);
    }
    
    public Option<TNew> MapOption<TNew>(Func<T, Option<TNew>> map) where TNew : class
    {
        if (!HasValue) return Option<TNew>.None;
        
        return map(Value);
    }

    public T GetValueOrDefault(T defaultValue)
    {
        if (!HasValue)
            return defaultValue;
        
        return Value;
    }

    public override string ToString()
    {
        if (!HasValue)
            return "No value";
        
        return Value.ToString()!;
    }

    public static implicit operator Option<T>(T value) => new(value);
}
