/*
 * Adds an icon and a button type to a button as dependency properties, so styles, templates and
 * bindings can set them. Whenever Foreground changes, the current icon's brush is set to the new
 * foreground.
 */
using System.Windows;
using System.Windows.Controls;
using Calvelix.Controls.DesignSystem.Icons;

namespace Calvelix.Controls.Buttons.IconButtons;

public class IconButtonNewDesign : Button
{
    public static readonly DependencyProperty IconProperty = DependencyProperty.Register(nameof(Icon),
        typeof(IconBase),
        typeof(IconButtonNewDesign));

    public static readonly DependencyProperty TypeProperty =
        DependencyProperty.Register(nameof(Type), typeof(IconButtonType), typeof(IconButtonNewDesign));

    public IconBase Icon
    {
        get => (IconBase)GetValue(IconProperty);
        set => SetValue(IconProperty, value);
    }

    public IconButtonType Type
    {
        get => (IconButtonType)GetValue(TypeProperty);
        set => SetValue(TypeProperty, value);
    }

    protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
        base.OnPropertyChanged(e);

        // Only a Foreground change updates the icon. An icon assigned later keeps its own brush
        // until Foreground changes again.
        if (e.Property == ForegroundProperty && Icon != null)
        {
            Icon.Brush = Foreground;
        }
    }
}
