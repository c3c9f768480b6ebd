/*
 * A button that cycles a nullable sort direction on each click and carries an info flag and info
 * text for its theme style to show.
 */
namespace Calvelix.Controls.Buttons;

public class CalvelixSortButton : System.Windows.Controls.Button
{
    public static readonly System.Windows.DependencyProperty ShowInfoProperty =
        System.Windows.DependencyProperty.Register("ShowInfo", typeof(bool), typeof(CalvelixSortButton),
            new System.Windows.PropertyMetadata(false));

    /// <summary>
    /// No default is given, so IsAscending starts null, which is the only state clicking cannot
    /// return to.
    /// </summary>
    public static readonly System.Windows.DependencyProperty IsAscendingProperty =
        System.Windows.DependencyProperty.Register("IsAscending", typeof(bool?), typeof(CalvelixSortButton));

    public static readonly System.Windows.DependencyProperty InfoTextProperty =
        System.Windows.DependencyProperty.Register("InfoText", typeof(string), typeof(CalvelixSortButton),
            new System.Windows.PropertyMetadata(""));

    /// <summary>
    /// Pointing the default style key at this type makes WPF use a theme style keyed to
    /// CalvelixSortButton instead of the plain Button style.
    /// </summary>
    static CalvelixSortButton()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(CalvelixSortButton),
            new System.Windows.FrameworkPropertyMetadata(typeof(CalvelixSortButton)));
    }

    public bool ShowInfo
    {
        get => (bool)GetValue(ShowInfoProperty);
        set => SetValue(ShowInfoProperty, value);
    }

    public bool? IsAscending
    {
        get => ((bool?)GetValue(IsAscendingProperty));
        set => SetValue(IsAscendingProperty, value);
    }

    public string? InfoText
    {
        get => (string)GetValue(InfoTextProperty);
        set => SetValue(InfoTextProperty, value);
    }

    protected override void OnClick()
    {
        // Click handlers and any command run here, before the flip, so they see the old direction.
        base.OnClick();
        // Example: null becomes true on the first click, then true becomes false and false becomes
        // true on each later click.
        if (IsAscending is null)
        {
            IsAscending = true;
            return;
        }
        IsAscending = IsAscending == false;
    }
}
