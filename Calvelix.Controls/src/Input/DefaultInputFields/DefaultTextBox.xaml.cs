/*
 * Code-behind for a text input that copies its inner TextBox's text into Text on every change. It
 * focuses that TextBox when the control loads (if FocusOnLoad is set) and on mouse-up, and it
 * exposes CharacterCasing as a dependency property.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Calvelix.Controls.Input.DefaultInputFields;

public partial class DefaultTextBox
{
    /// <summary>
    /// The default casing is Normal, which leaves typed text unchanged.
    /// </summary>
    public static readonly DependencyProperty CharacterCasingProperty = DependencyProperty.Register(nameof(CharacterCasing), typeof(CharacterCasing), typeof(DefaultTextBox), new PropertyMetadata(CharacterCasing.Normal));

    public DefaultTextBox()
    {
        InitializeComponent();

        TextBox.TextChanged += OnTextChanged;
        Loaded += OnLoaded;
        MouseUp += OnMouseUp;
    }

    public CharacterCasing CharacterCasing
    {
        get => (CharacterCasing)GetValue(CharacterCasingProperty);
        set => SetValue(CharacterCasingProperty, value);
    }

    private void OnTextChanged(object sender, TextChangedEventArgs e)
    {
        Text = TextBox.Text;
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        if (FocusOnLoad)
        {
            TextBox.Focus();
        }
    }

    private void OnMouseUp(object sender, MouseButtonEventArgs e)
    {
        TextBox.Focus();
    }

    private void OnButtonClick(object sender, RoutedEventArgs e)
    {
        // Clearing raises TextChanged, so OnTextChanged then sets Text to empty.
        TextBox.Clear();
    }
}
