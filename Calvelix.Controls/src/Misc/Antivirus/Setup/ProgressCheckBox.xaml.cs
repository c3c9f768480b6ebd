/*
 * Code-behind for a check box control whose State dependency property, of type
 * ProgressCheckBoxState, is exposed for its XAML to bind to.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.Misc.Antivirus.Setup;

public partial class ProgressCheckBox
{
    /// <summary>
    /// Registered without metadata, so WPF gives State the default value of its type and attaches
    /// no change callback.
    /// </summary>
    public static readonly DependencyProperty StateProperty =
        DependencyProperty.Register(name: nameof(State),
                                    propertyType: typeof(ProgressCheckBoxState),
                                    ownerType: typeof(ProgressCheckBox));

    public ProgressCheckBox()
    {
        InitializeComponent();
    }

    public ProgressCheckBoxState State
    {
        get => (ProgressCheckBoxState)GetValue(StateProperty);
        set => SetValue(StateProperty, value);
    }
}
