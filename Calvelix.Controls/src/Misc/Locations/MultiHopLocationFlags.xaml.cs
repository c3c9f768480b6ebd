/*
 * Exposes two string location codes as dependency properties so the XAML-defined control can bind
 * them; the markup handles all display.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.Misc.Locations;

public partial class MultiHopLocationFlags
{
    /// <summary>
    /// Registered under the wrapper property's name so XAML bindings resolve it; an unset value
    /// reads as an empty string, not null.
    /// </summary>
    private static readonly DependencyProperty _location1Code = DependencyProperty.Register(
        nameof(Location1Code),
        typeof(string),
        typeof(MultiHopLocationFlags),
        new PropertyMetadata(string.Empty));

    private static readonly DependencyProperty _location2Code = DependencyProperty.Register(
        nameof(Location2Code),
        typeof(string),
        typeof(MultiHopLocationFlags),
        new PropertyMetadata(string.Empty));

    public MultiHopLocationFlags()
    {
        InitializeComponent();
    }

    public string Location1Code
    {
        // WPF bindings call GetValue and SetValue directly, bypassing these accessors, so logic
        // added here would be skipped.
        get => (string)GetValue(_location1Code);
        set => SetValue(_location1Code, value);
    }

    public string Location2Code
    {
        get => (string)GetValue(_location2Code);
        set => SetValue(_location2Code, value);
    }
}
