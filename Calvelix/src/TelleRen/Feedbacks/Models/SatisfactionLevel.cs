/*
 * Holds one selectable survey answer with a fixed id and display text; IsSelected raises change
 * notification through Set so bound views update.
 */
using System;
using Caliburn.Micro;

namespace TelleRen.Feedbacks.Models;

public class SatisfactionLevel : PropertyChangedBase
{
    private bool _isSelected;

    public SatisfactionLevel(Guid id, string value)
    {
        Id = id;
        Value = value;
    }

    public Guid Id { get; }

    public string Value { get; }

    public bool IsSelected
    {
        get => _isSelected;
        set => Set(ref _isSelected, value);
    }
}
