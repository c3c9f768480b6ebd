/*
 * Code-behind for the long animated progress bar. It loads its markup and adds an IsInverted
 * dependency property, which defaults to false, for that markup to bind against.
 */
using System.Windows;

namespace Calvelix.Controls.DesignSystem.Bars.AnimatedProgressBar;

/// <summary>
/// Long progress bar, displayed only on main page.
/// </summary>
public partial class ProgressBarLong
{
    public static readonly DependencyProperty IsInvertedProperty =
        DependencyProperty.Register(nameof(IsInverted), typeof(bool), typeof(ProgressBarLong), new PropertyMetadata(false));

    public ProgressBarLong()
    {
        InitializeComponent();
    }

    public bool IsInverted
    {
        get => (bool)GetValue(IsInvertedProperty);

        set => SetValue(IsInvertedProperty, value);
    }
}
