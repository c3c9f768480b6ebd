/*
 * Text box with a watermark, a note text, an error flag, an empty-text flag and an option to take
 * focus once loaded. All five dependency properties are assigned in the static constructor, which
 * also points the default style key at this type so WPF looks for a TextField style instead of
 * reusing the TextBox one. Each text change rewrites the empty-text flag, and the Loaded handler
 * focuses the box only when FocusOnLoad is true.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.Input;

public class TextField : TextBox
{
    /// <summary>
    /// The field declarations below have no initializers, so these assignments are the only place
    /// the properties are created.
    /// </summary>
    static TextField()
    {
        WatermarkProperty =
            DependencyProperty.Register("Watermark", typeof(string), typeof(TextField), new PropertyMetadata(""));

        NoteTextProperty =
            DependencyProperty.Register("NoteText", typeof(string), typeof(TextField), new PropertyMetadata(""));

        // Defaults to true to match the empty starting text; unlike SmallInputField's flag this
        // one is publicly writable, and any value set from outside is replaced on the next text
        // change.
        IsTextEmptyProperty =
            DependencyProperty.Register("IsTextEmpty", typeof(bool), typeof(TextField), new PropertyMetadata(true));

        HasErrorProperty =
            DependencyProperty.Register("HasError", typeof(bool), typeof(TextField), new PropertyMetadata(false));

        FocusOnLoadProperty =
            DependencyProperty.Register("FocusOnLoad", typeof(bool), typeof(TextField), new PropertyMetadata(false));

        // Without this override the control would take the plain TextBox style and ignore any
        // template written for TextField.
        DefaultStyleKeyProperty.OverrideMetadata(typeof(TextField),
            new FrameworkPropertyMetadata(typeof(TextField)));
    }

    public TextField()
    {
        TextChanged += OnTextChanged;
        Loaded += OnLoaded;
    }

    public static readonly DependencyProperty WatermarkProperty;
    public static readonly DependencyProperty NoteTextProperty;
    public static readonly DependencyProperty IsTextEmptyProperty;
    public static readonly DependencyProperty HasErrorProperty;
    public static readonly DependencyProperty FocusOnLoadProperty;

    public string Watermark
    {
        get => (string)GetValue(WatermarkProperty);
        set => SetValue(WatermarkProperty, value);
    }

    public string NoteText
    {
        get => (string)GetValue(NoteTextProperty);
        set => SetValue(NoteTextProperty, value);
    }

    public bool IsTextEmpty
    {
        get => (bool)GetValue(IsTextEmptyProperty);
        set => SetValue(IsTextEmptyProperty, value);
    }

    public bool HasError
    {
        get => (bool)GetValue(HasErrorProperty);
        set => SetValue(HasErrorProperty, value);
    }
    
    public bool FocusOnLoad
    {
        get => (bool)GetValue(FocusOnLoadProperty);
        set => SetValue(FocusOnLoadProperty, value);
    }

    private void OnTextChanged(object sender, TextChangedEventArgs e)
    {
        IsTextEmpty = string.IsNullOrEmpty(Text);
    }
    
    /// <summary>
    /// FocusOnLoad is read when Loaded fires, so setting it after the control has loaded has no
    /// effect until it loads again.
    /// </summary>
    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        if(FocusOnLoad)
            Focus();
    }
}
