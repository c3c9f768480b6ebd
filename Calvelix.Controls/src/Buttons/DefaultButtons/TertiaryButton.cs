/*
 * Abstract base for the tertiary variants. It keeps all DefaultButton properties, adds a hover
 * foreground brush, and overrides the default style key so tertiary buttons get their own theme
 * style.
 */
using System.Windows.Media;

namespace Calvelix.Controls.Buttons.DefaultButtons;

public abstract class TertiaryButton : DefaultButton
{
    /// <summary>
    /// This brush has no default and is null until set.
    /// </summary>
    public static readonly System.Windows.DependencyProperty HoverForegroundBrushProperty =
        System.Windows.DependencyProperty.Register(nameof(HoverForegroundBrush), typeof(SolidColorBrush),
            typeof(TertiaryButton));

    static TertiaryButton()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(TertiaryButton),
            new System.Windows.FrameworkPropertyMetadata(typeof(TertiaryButton)));
    }

    public SolidColorBrush HoverForegroundBrush
    {
        get => (SolidColorBrush)GetValue(HoverForegroundBrushProperty);
        set => SetValue(HoverForegroundBrushProperty, value);
    }
}
