/*
 * UserControl icon that loads its markup at construction and exposes a bindable SolidColorBrush
 * through the Brush dependency property.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Calvelix.Controls.DesignSystem.Icons.InformationIcons;

public partial class InfoIcon : UserControl
{
    /// <summary>
    /// Registered without metadata, so Brush is null until it is set or bound.
    /// </summary>
    public static readonly DependencyProperty BrushProperty = DependencyProperty.Register(
        nameof(Brush), typeof(SolidColorBrush), typeof(InfoIcon));

    public InfoIcon()
    {
        InitializeComponent();
    }

    public SolidColorBrush Brush
    {
        get => (SolidColorBrush)GetValue(BrushProperty);
        set => SetValue(BrushProperty, value);
    }
}
