/*
 * Observable holder that pairs a value of type T with a SafetyState and a visibility flag. Value
 * and SafetyState change only through SetValue or its Unsafe and Neutral shortcuts, each raising
 * change notifications through Set.
 */
using Caliburn.Micro;
using Calvelix.Controls.CustomComponents;

namespace TelleRen.Scan.Models;

public class ProtectionDetailModel<T> : PropertyChangedBase
{
    private T _value;
    private SafetyState _safetyState;
    private bool _isVisible;

    public T Value
    {
        get => _value;
        private set => Set(ref _value, value);
    }
    public SafetyState SafetyState
    {
        get => _safetyState;
        private set => Set(ref _safetyState, value);
    }
    public bool IsVisible
    {
        get => _isVisible;
        set => Set(ref _isVisible, value);
    }
    
    public void SetUnsafe(T value)
    {
        SetValue(value, SafetyState.Unsafe);
    }
    
    public void SetNeutral(T value) => SetValue(value, SafetyState.Neutral);
    
    public void SetValue(T value, SafetyState safetyState)
    {
        Value = value;
        SafetyState = safetyState;
    }
}
