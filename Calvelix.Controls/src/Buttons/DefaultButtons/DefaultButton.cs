/*
 * Abstract base for the themed standard buttons. It declares their shared state and appearance
 * properties: busy, inverted, hover brush, icon and icon side, and disabled colouring. Its static
 * constructor registers one default style key. Subclasses that do not override that key, such as
 * the error, primary and secondary variants, resolve to the same DefaultButton theme style.
 * TertiaryButton overrides the key.
 */
using System.Windows.Controls;
using System.Windows.Media;

namespace Calvelix.Controls.Buttons.DefaultButtons;

public abstract class DefaultButton : System.Windows.Controls.Button
{
    /// <summary>
    /// Both IsBusy and IsInverted default to false.
    /// </summary>
    public static readonly System.Windows.DependencyProperty IsBusyProperty = System.Windows.DependencyProperty
        .Register(nameof(IsBusy), typeof(bool), typeof(DefaultButton), new(false));

    public static readonly System.Windows.DependencyProperty IsInvertedProperty = System.Windows.DependencyProperty
        .Register(nameof(IsInverted), typeof(bool), typeof(DefaultButton), new(false));

    /// <summary>
    /// HoverBrush has no default and stays null until a style or caller sets it.
    /// </summary>
    public static readonly System.Windows.DependencyProperty HoverBrushProperty = System.Windows.DependencyProperty
        .Register(nameof(HoverBrush), typeof(SolidColorBrush), typeof(DefaultButton));

    public static readonly System.Windows.DependencyProperty IconProperty =
        System.Windows.DependencyProperty.Register(nameof(Icon), typeof(System.Windows.UIElement),
            typeof(DefaultButton));

    /// <summary>
    /// IconDirection is a nullable Dock with no default, so it starts null rather than any Dock
    /// value.
    /// </summary>
    public static readonly System.Windows.DependencyProperty IconDirectionProperty =
        System.Windows.DependencyProperty.Register(nameof(IconDirection), typeof(Dock?),
            typeof(DefaultButton));

    /// <summary>
    /// This is the only property here whose default is true.
    /// </summary>
    public static readonly System.Windows.DependencyProperty UseStandardDisabledColorsProperty =
        System.Windows.DependencyProperty.Register(nameof(UseStandardDisabledColors), typeof(bool),
            typeof(DefaultButton), new(true));

    /// <summary>
    /// Derived types inherit this default style key metadata unless they override it themselves.
    /// </summary>
    static DefaultButton()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(DefaultButton),
            new System.Windows.FrameworkPropertyMetadata(typeof(DefaultButton)));
    }

    public System.Windows.UIElement? Icon
    {
        get => (System.Windows.UIElement)GetValue(IconProperty);
        set => SetValue(IconProperty, value);
    }

    public bool IsBusy
    {
        get => (bool)GetValue(IsBusyProperty);
        set => SetValue(IsBusyProperty, value);
    }

    public bool IsInverted
    {
        get => (bool)GetValue(IsInvertedProperty);
        set => SetValue(IsInvertedProperty, value);
    }

    public SolidColorBrush HoverBrush
    {
        get => (SolidColorBrush)GetValue(HoverBrushProperty);
        set => SetValue(HoverBrushProperty, value);
    }

    public Dock? IconDirection
    {
        get => ((Dock?)GetValue(IconDirectionProperty));
        set => SetValue(IconDirectionProperty, value);
    }
    
    public bool UseStandardDisabledColors
    {
        get => (bool)GetValue(UseStandardDisabledColorsProperty);
        set => SetValue(UseStandardDisabledColorsProperty, value);
    }
}
