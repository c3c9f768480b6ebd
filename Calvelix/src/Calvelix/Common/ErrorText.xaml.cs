/*
 * A WPF user control whose Text is a dependency property, so it can be set through data binding or
 * styles; when unset it reads as an empty string.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Common;

public partial class ErrorText : UserControl
{
    public static readonly DependencyProperty TextProperty =
        DependencyProperty.Register(nameof(Text), typeof(string), typeof(ErrorText), new PropertyMetadata(string.Empty));

    public ErrorText()
    {
        InitializeComponent();
    }

    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }
}
