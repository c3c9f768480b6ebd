/*
 * Multi-line text input that shows a watermark. It recomputes IsTextEmpty whenever its text
 * changes, which lets the markup show or hide that watermark.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.Input;

public partial class TextArea
{
    public static readonly DependencyProperty WatermarkProperty = DependencyProperty.Register(nameof(Watermark), typeof(string), typeof(TextArea), new PropertyMetadata(""));
    /// <summary>
    /// Defaults to true, which matches the empty starting text. OnTextChanged recomputes it on
    /// every edit.
    /// </summary>
    public static readonly DependencyProperty IsTextEmptyProperty = DependencyProperty.Register(nameof(IsTextEmpty), typeof(bool), typeof(TextArea), new PropertyMetadata(true));

    public TextArea()
    {
        InitializeComponent();

        TextChanged += OnTextChanged;
    }

    public string Watermark
    {
        get => (string)GetValue(WatermarkProperty);
        set => SetValue(WatermarkProperty, value);
    }

    public bool IsTextEmpty
    {
        get => (bool)GetValue(IsTextEmptyProperty);
        set => SetValue(IsTextEmptyProperty, value);
    }

    private void OnTextChanged(object sender, TextChangedEventArgs e)
    {
        IsTextEmpty = string.IsNullOrEmpty(Text);
    }
}
