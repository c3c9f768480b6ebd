/*
 * Code-behind for the progress bar. It loads its markup and adds an IsInverted dependency
 * property, which defaults to false, for that markup to bind against.
 */
using System.Windows;

namespace Calvelix.Controls.DesignSystem.Bars;

/// <summary>
/// Interaction logic for ProgressBar.xaml
/// </summary>
public partial class ProgressBar
{
    public static readonly DependencyProperty IsInvertedProperty =
        DependencyProperty.Register(nameof(IsInverted), typeof(bool), typeof(ProgressBar),
                                    new PropertyMetadata(false));

    public ProgressBar()
    {
        InitializeComponent();
    }

    public bool IsInverted
    {
        get => (bool)GetValue(IsInvertedProperty);
        set => SetValue(IsInvertedProperty, value);
    }
}
