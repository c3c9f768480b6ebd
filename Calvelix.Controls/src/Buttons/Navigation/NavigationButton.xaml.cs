/*
 * A navigation button whose companion XAML lays out a title and secondary text. It can change
 * appearance through inverted and error flags. The code side only declares these as dependency
 * properties so markup and callers can bind them.
 */
namespace Calvelix.Controls.Buttons.Navigation;

public partial class NavigationButton : System.Windows.Controls.Button
{
    /// <summary>
    /// Title and SecondaryText have no default and read null until assigned.
    /// </summary>
    public static readonly System.Windows.DependencyProperty TitleProperty = System.Windows.DependencyProperty
        .Register(nameof(Title), typeof(string), typeof(NavigationButton));

    public static readonly System.Windows.DependencyProperty SecondaryTextProperty = System.Windows.DependencyProperty
        .Register(nameof(SecondaryText), typeof(string), typeof(NavigationButton));

    /// <summary>
    /// IsInverted and IsError both default to false, so a new button uses the normal, non-error
    /// look.
    /// </summary>
    public static readonly System.Windows.DependencyProperty IsInvertedProperty = System.Windows.DependencyProperty
        .Register(nameof(IsInverted), typeof(bool), typeof(NavigationButton), new(false));

    public static readonly System.Windows.DependencyProperty IsErrorProperty = System.Windows.DependencyProperty
        .Register(nameof(IsError), typeof(bool), typeof(NavigationButton), new(false));

    /// <summary>
    /// The constructor loads the companion XAML that arranges the title and secondary text.
    /// </summary>
    public NavigationButton() => InitializeComponent();

    public string? Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public string? SecondaryText
    {
        get => (string)GetValue(SecondaryTextProperty);
        set => SetValue(SecondaryTextProperty, value);
    }

    public bool IsInverted
    {
        get => (bool)GetValue(IsInvertedProperty);
        set => SetValue(IsInvertedProperty, value);
    }

    public bool IsError
    {
        get => (bool)GetValue(IsErrorProperty);
        set => SetValue(IsErrorProperty, value);
    }
}
