/*
 * Search text box that shows a watermark, tracks whether its text is empty and focuses itself on
 * load and whenever it becomes visible. A delete command either hands the click to the
 * DeleteButtonClick subscribers or clears the text. It then focuses the box again or drops focus
 * entirely, depending on RemoveFocusOnDeleteButtonClick. Escape also empties the text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Calvelix.Controls.Input;

public class CalvelixSearchBox : TextBox
{
    public static readonly DependencyProperty WatermarkProperty = DependencyProperty.Register(nameof(Watermark), typeof(string), typeof(CalvelixSearchBox), new PropertyMetadata(string.Empty));
    /// <summary>
    /// The field is named LoadOnFocusProperty, but it registers the property under the name
    /// FocusOnLoad, and the FocusOnLoad wrapper reads and writes it. Its default of true means
    /// OnLoaded focuses the box unless it is turned off.
    /// </summary>
    public static readonly DependencyProperty LoadOnFocusProperty = DependencyProperty.Register(nameof(FocusOnLoad), typeof(bool), typeof(CalvelixSearchBox), new PropertyMetadata(true));
    public static readonly DependencyProperty FocusOnVisibleProperty = DependencyProperty.Register(nameof(FocusOnVisible), typeof(bool), typeof(CalvelixSearchBox), new PropertyMetadata(true));
    public static readonly DependencyProperty RemoveFocusOnDeleteButtonClickProperty = DependencyProperty.Register(nameof(RemoveFocusOnDeleteButtonClick), typeof(bool), typeof(CalvelixSearchBox), new PropertyMetadata(false));
    public static readonly DependencyProperty ShowDeleteButtonOnFocusProperty = DependencyProperty.Register(nameof(ShowDeleteButtonOnFocus), typeof(bool), typeof(CalvelixSearchBox), new PropertyMetadata(false));
    /// <summary>
    /// Defaults to true, which matches a box that has no text yet. OnTextChanged keeps it current
    /// afterwards.
    /// </summary>
    public static readonly DependencyProperty IsTextEmptyProperty = DependencyProperty.Register(nameof(IsTextEmpty), typeof(bool), typeof(CalvelixSearchBox), new PropertyMetadata(true));

    /// <summary>
    /// Makes the theme style keyed to CalvelixSearchBox apply instead of the plain TextBox style.
    /// </summary>
    static CalvelixSearchBox()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(CalvelixSearchBox), new FrameworkPropertyMetadata(typeof(CalvelixSearchBox)));
    }

    public CalvelixSearchBox()
    {
        // Handlers are attached in the constructor, so changes to Text made later, such as those
        // from XAML or bindings, reach OnTextChanged.
        Loaded += OnLoaded;
        TextChanged += OnTextChanged;
        IsVisibleChanged += OnVisibilityChanged;
    }

    /// <summary>
    /// Occurs when the delete button is clicked. Handling this event replaces clearing the text.
    /// </summary>
    public event RoutedEventHandler? DeleteButtonClick;
    public string Watermark
    {
        get => (string)GetValue(WatermarkProperty);
        set => SetValue(WatermarkProperty, value);
    }

    public bool FocusOnLoad
    {
        get => (bool)GetValue(LoadOnFocusProperty);
        set => SetValue(LoadOnFocusProperty, value);
    }

    public bool FocusOnVisible
    {
        get => (bool)GetValue(FocusOnVisibleProperty);
        set => SetValue(FocusOnVisibleProperty, value);
    }

    public bool RemoveFocusOnDeleteButtonClick
    {
        get => (bool)GetValue(RemoveFocusOnDeleteButtonClickProperty);
        set => SetValue(RemoveFocusOnDeleteButtonClickProperty, value);
    }

    public bool ShowDeleteButtonOnFocus
    {
        get => (bool)GetValue(ShowDeleteButtonOnFocusProperty);
        set => SetValue(ShowDeleteButtonOnFocusProperty, value);
    }


    public bool IsTextEmpty
    {
        get => (bool)GetValue(IsTextEmptyProperty);
        set => SetValue(IsTextEmptyProperty, value);
    }

    /// <summary>
    /// Each get builds a new RelayCommand. Its first lambda returns true for every parameter, and
    /// the second runs the delete logic.
    /// </summary>
    public ICommand DeleteCommand
    {
        get
        {
            return new RelayCommand(o => true, o =>
            {
                // When the event has any subscriber, it is raised and Clear is skipped, so the
                // subscriber decides what happens to the text.
                if (DeleteButtonClick != null)
                {
                    DeleteButtonClick(this, null!);
                }
                else
                {
                    Clear();
                }

                if (RemoveFocusOnDeleteButtonClick)
                {
                    // This clears the logical focus inside the enclosing focus scope, and
                    // Keyboard.ClearFocus then removes keyboard focus. The early return keeps the
                    // Focus call below from taking focus back.
                    FocusManager.SetFocusedElement(FocusManager.GetFocusScope(this), null);
                    Keyboard.ClearFocus();
                    return;
                }

                Focus();
            });
        }
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        // The Handled check lets a handler that ran earlier claim Escape first. Clearing Text
        // raises TextChanged, so IsTextEmpty becomes true.
        if (!e.Handled && e.Key == Key.Escape)
        {
            e.Handled = true;
            Text = string.Empty;
        }

        // The base handler still runs after Escape, but it sees the event already marked as
        // handled.
        base.OnKeyDown(e);
    }

    private void OnTextChanged(object sender, TextChangedEventArgs e)
    {
        IsTextEmpty = string.IsNullOrEmpty(Text);
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        if (FocusOnLoad)
        {
            Focus();
        }
    }

    private void OnVisibilityChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // IsVisibleChanged fires when the control is hidden as well as when it is shown. The
        // IsVisible check limits focusing to the moment it becomes visible.
        if (FocusOnVisible && IsVisible)
        {
            Focus();
        }
    }
}
