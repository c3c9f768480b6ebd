using System.Windows;

namespace Calvelix.Controls.DesignSystem.Bars.AnimatedProgressBar;

/// <summary>
/// Short progress bar, displays on every page expect main page.
/// </summary>
public partial class ProgressBarShort
{
    /// <summary>
    /// Defaults to false; the XAML reads this to pick the inverted look.
    /// </summary>
    public static readonly DependencyProperty IsInvertedProperty =
        DependencyProperty.Register(nameof(IsInverted), typeof(bool), typeof(ProgressBarShort), new PropertyMetadata(false));

    /// <summary>
    /// Builds the visual tree declared in the matching XAML file.
    /// </summary>
    public ProgressBarShort()
    {
        InitializeComponent();
    }

    public bool IsInverted
    {
        get => (bool)GetValue(IsInvertedProperty);

        set => SetValue(IsInvertedProperty, value);
    }
}
