/*
 * A button that shows an IconBase and keeps the icon's Brush equal to the button's Foreground, so
 * the icon takes on the text colour. Type carries an IconButtonType for styling.
 */
using Calvelix.Controls.DesignSystem.Icons;

namespace Calvelix.Controls.Buttons.IconButtons;

public class IconButton : System.Windows.Controls.Button
{
    public static readonly System.Windows.DependencyProperty IconProperty =
        System.Windows.DependencyProperty.Register(nameof(Icon), typeof(IconBase), typeof(IconButton));

    public static readonly System.Windows.DependencyProperty TypeProperty =
        System.Windows.DependencyProperty.Register(nameof(Type), typeof(IconButtonType), typeof(IconButton));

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

    /// <summary>
    /// The Foreground is copied once the template is applied, which covers an Icon assigned before
    /// the template existed.
    /// </summary>
    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        if (Icon != null)
        {
            Icon.Brush = Foreground;
        }
    }

    /// <summary>
    /// Only Foreground changes trigger the copy here. Assigning a new Icon later leaves its brush
    /// untouched until Foreground changes or the template is reapplied.
    /// </summary>
    protected override void OnPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs e)
    {
        base.OnPropertyChanged(e);
        if (e.Property == ForegroundProperty && Icon != null)
        {
            Icon.Brush = Foreground;
        }
    }
}
