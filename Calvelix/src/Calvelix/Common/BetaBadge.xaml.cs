/*
 * Code-behind for a badge user control with a bool IsInverted dependency property that defaults to
 * false; the CLR wrapper reads and writes the registered value, so styles and bindings can set it.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Common;

/// <summary>
/// Interaction logic for BetaBadge.xaml
/// </summary>
public partial class BetaBadge : UserControl
{
    public static readonly DependencyProperty IsInvertedProperty =
        DependencyProperty.Register(nameof(IsInverted), typeof(bool), typeof(BetaBadge), new PropertyMetadata(false));

    public BetaBadge()
    {
        InitializeComponent();
    }

    public bool IsInverted
    {
        get => (bool)GetValue(IsInvertedProperty);
        set => SetValue(IsInvertedProperty, value);
    }
}
