/*
 * Wraps an inner TextBox so the control's Text follows what the user types, and moves focus to
 * that TextBox on load when FocusOnLoad is set and on any mouse release over the control.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Calvelix.Controls.DesignSystem.InputFields;

/// <summary>
/// DefaultInputField.xaml için etkileşim mantığı
/// </summary>
public partial class DefaultInputField
{
    public static readonly DependencyProperty CharacterCasingProperty =
        DependencyProperty.Register("CharacterCasing", typeof(CharacterCasing), typeof(DefaultInputField),
            new PropertyMetadata(CharacterCasing.Normal));

    public CharacterCasing CharacterCasing
    {
        get => (CharacterCasing)GetValue(CharacterCasingProperty);
        set => SetValue(CharacterCasingProperty, value);
    }


    public DefaultInputField()
    {
        InitializeComponent();

        TextBox.TextChanged += OnTextChanged;
        Loaded += OnLoaded;
        MouseUp += OnMouseUp;
    }

    /// <summary>
    /// Copies every edit into Text, whose setter also recomputes IsTextFieldEmpty.
    /// </summary>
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

    /// <summary>
    /// Clearing raises TextChanged, so OnTextChanged resets Text to empty and IsTextFieldEmpty
    /// becomes true.
    /// </summary>
    private void OnButtonClick(object sender, RoutedEventArgs e)
    {
        TextBox.Clear();
    }
}
