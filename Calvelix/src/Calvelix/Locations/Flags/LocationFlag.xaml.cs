/*
 * Flag control exposing exit and transit flag codes as string dependency properties, so markup can
 * bind to them.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Locations.Flags;

public partial class LocationFlag : UserControl
{
    /// <summary>
    /// Both properties are registered with no metadata, so each defaults to null and has no change
    /// callback.
    /// </summary>
    public static readonly DependencyProperty ExitLocationFlagCodeProperty =
        DependencyProperty.Register(nameof(ExitLocationFlagCode), typeof(string), typeof(LocationFlag));

    public static readonly DependencyProperty TransitLocationFlagCodeProperty =
        DependencyProperty.Register(nameof(TransitLocationFlagCode), typeof(string), typeof(LocationFlag));

    public string ExitLocationFlagCode
    {
        // Bindings set the registered property directly, so the wrappers should only get and set
        // the value.
        get => (string)GetValue(ExitLocationFlagCodeProperty);
        set => SetValue(ExitLocationFlagCodeProperty, value);
    }

    public string TransitLocationFlagCode
    {
        get => (string)GetValue(TransitLocationFlagCodeProperty);
        set => SetValue(TransitLocationFlagCodeProperty, value);
    }

    public LocationFlag()
    {
        InitializeComponent();
    }
}
