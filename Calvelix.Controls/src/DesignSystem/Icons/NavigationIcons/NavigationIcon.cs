/*
 * Gives navigation icons two switchable looks, each held in a dependency property: a square size
 * of 32 or 64 and a background brush looked up by colour role in the application resources. The
 * constructor applies both from the current property values. The static change callbacks apply
 * them again whenever IsEnlarged or FillColorRole changes, so markup, bindings and styles can
 * drive either one. Subclasses only add their own markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Calvelix.Controls.DesignSystem.Enums;

namespace Calvelix.Controls.DesignSystem.Icons.NavigationIcons;

public class NavigationIcon : UserControl
{
    public static readonly DependencyProperty IsEnlargedProperty = DependencyProperty.Register(
        nameof(IsEnlarged), typeof(bool), typeof(NavigationIcon),
        new PropertyMetadata(false, IsEnlargedPropertyChangedCallback));

    public static readonly DependencyProperty FillColorRoleProperty =
        DependencyProperty.Register(nameof(FillColorRole), typeof(ColorRole), typeof(NavigationIcon),
            new PropertyMetadata(ColorRole.Secondary, FillColorRolePropertyChangedCallback));

    private const double SmallIconSize = 32;
    private const double LargeIconSize = 64;

    public NavigationIcon()
    {
        // Layout keeps width and height between the two sizes, so a value set outside 32 to 64 is
        // clamped.
        MinWidth = MinHeight = SmallIconSize;
        MaxWidth = MaxHeight = LargeIconSize;
        // IsEnlarged still holds its registered default false here, so an icon starts at 32 by 32
        // until a change reaches the callback.
        Width = Height = IsEnlarged ? LargeIconSize : SmallIconSize;
        // With the default Secondary role this picks the Fill-Secondary brush.
        Background = MapFillColor(FillColorRole);
    }

    public bool IsEnlarged
    {
        get => (bool)GetValue(IsEnlargedProperty);
        set => SetValue(IsEnlargedProperty, value);
    }

    public ColorRole FillColorRole
    {
        get => (ColorRole)GetValue(FillColorRoleProperty);
        set => SetValue(FillColorRoleProperty, value);
    }

    private static void IsEnlargedPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not NavigationIcon navigationIconControl)
        {
            return;
        }

        if (e.NewValue is bool isEnlarged)
        {
            navigationIconControl.Height = navigationIconControl.Width = isEnlarged ? LargeIconSize : SmallIconSize;
        }
    }

    private static void FillColorRolePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not NavigationIcon navigationIconControl)
        {
            return;
        }

        if (e.NewValue is ColorRole colorRole)
        {
            navigationIconControl.Background = MapFillColor(colorRole);
        }
    }

    private static SolidColorBrush MapFillColor(ColorRole colorRole)
    {
        return colorRole switch
        {
            ColorRole.Primary => GetBrushResource("Fill-Primary"),
            ColorRole.Secondary => GetBrushResource("Fill-Secondary"),
            _ => GetBrushResource("Fill-Primary"),
        };
    }

    private static SolidColorBrush GetBrushResource(string resourceName)
    {
        // A missing key gives a null brush, and a resource of another type throws
        // InvalidCastException.
        return (SolidColorBrush)Application.Current.Resources[resourceName];
    }
}
