/*
 * Abstract user control for icons that exposes a Brush dependency property. If Brush is not set on
 * the control itself and its value is null, it falls back to the application resource keyed
 * Icons-Secondary.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Calvelix.Controls.DesignSystem.Icons;

public abstract class IconBase : UserControl
{
    private const string DefaultBrushCode = "Icons-Secondary";

    public static readonly DependencyProperty BrushProperty = DependencyProperty.Register(
        nameof(Brush),
        typeof(Brush),
        typeof(IconBase),
        new FrameworkPropertyMetadata(GetDefaultBrush(), null, CoerceBrush));

    protected IconBase()
    {
    }

    public Brush Brush
    {
        get => (Brush)GetValue(BrushProperty);
        set => SetValue(BrushProperty, value);
    }

    private static object CoerceBrush(DependencyObject d, object baseValue)
    {
        // A locally set value, including an explicit null or a binding, is returned unchanged.
        // Null values from styles or defaults are replaced by a fresh resource lookup.
        if (d.ReadLocalValue(BrushProperty) != DependencyProperty.UnsetValue)
        {
            return baseValue;
        }

        return baseValue ?? GetDefaultBrush();
    }

    private static Brush GetDefaultBrush()
    {
        return Application.Current.TryFindResource(DefaultBrushCode) as Brush;
    }
}
