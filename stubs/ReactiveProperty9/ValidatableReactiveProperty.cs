// Stands in for ReactiveProperty 9's ValidatableReactiveProperty<T>, which the served
// ReactiveProperty 8.2.0 lacks: a ReactiveProperty whose value is checked by a function that
// returns an error message (null or empty when the value is valid).
namespace Reactive.Bindings;

public class ValidatableReactiveProperty<T> : ReactiveProperty<T>
{
    public ValidatableReactiveProperty(
        T initialValue,
        Func<T, string?> validate,
        ReactivePropertyMode mode = ReactivePropertyMode.Default)
        : base(initialValue, mode)
    {
        ArgumentNullException.ThrowIfNull(validate);
        SetValidateNotifyError(value => validate(value) is { Length: > 0 } error ? error : null);
    }

    /// <summary>The first error of the current value, or null when it is valid.</summary>
    public string? ErrorMessage =>
        GetErrors(nameof(Value))?.Cast<object>().FirstOrDefault()?.ToString();
}
