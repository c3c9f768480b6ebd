/*
 * A button whose companion XAML builds its look from a corner radius, an optional control shown as
 * a flag, and a text and a caption. The text has a visibility switch. The code side only declares
 * these as dependency properties so the markup and callers can bind to them. Unlike the
 * DefaultButton family, it does not override the default style key.
 */
namespace Calvelix.Controls.Buttons.CustomButtons;

public partial class OptimalButton : System.Windows.Controls.Button
{
    /// <summary>
    /// The default is a CornerRadius with all four corners zero, so the button has square corners
    /// unless a radius is set.
    /// </summary>
    public static readonly System.Windows.DependencyProperty CornerRadiusProperty =
        System.Windows.DependencyProperty.Register(nameof(CornerRadius), typeof(System.Windows.CornerRadius),
            typeof(OptimalButton), new(new System.Windows.CornerRadius()));

    /// <summary>
    /// Flag is typed as any Control and has no default, so it reads null until one is assigned.
    /// </summary>
    public static readonly System.Windows.DependencyProperty FlagProperty =
        System.Windows.DependencyProperty.Register(nameof(Flag), typeof(System.Windows.Controls.Control),
            typeof(OptimalButton));

    /// <summary>
    /// No metadata is given, so IsTextVisible starts false.
    /// </summary>
    public static readonly System.Windows.DependencyProperty IsTextVisibleProperty =
        System.Windows.DependencyProperty.Register(nameof(IsTextVisible), typeof(bool), typeof(OptimalButton));

    /// <summary>
    /// Text and Caption have no default and read null until set.
    /// </summary>
    public static readonly System.Windows.DependencyProperty TextProperty =
        System.Windows.DependencyProperty.Register(nameof(Text), typeof(string), typeof(OptimalButton));

    public static readonly System.Windows.DependencyProperty CaptionProperty =
        System.Windows.DependencyProperty.Register(nameof(Caption), typeof(string), typeof(OptimalButton));

    /// <summary>
    /// The constructor loads the companion XAML that defines this button's content.
    /// </summary>
    public OptimalButton() => InitializeComponent();

    public System.Windows.CornerRadius CornerRadius
    {
        get => (System.Windows.CornerRadius)GetValue(CornerRadiusProperty);
        set => SetValue(CornerRadiusProperty, value);
    }

    public System.Windows.Controls.Control? Flag
    {
        get => (System.Windows.Controls.Control)GetValue(FlagProperty);
        set => SetValue(FlagProperty, value);
    }

    public bool IsTextVisible
    {
        get => (bool)GetValue(IsTextVisibleProperty);
        set => SetValue(IsTextVisibleProperty, value);
    }

    public string? Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    public string? Caption
    {
        get => (string)GetValue(CaptionProperty);
        set => SetValue(CaptionProperty, value);
    }
}
