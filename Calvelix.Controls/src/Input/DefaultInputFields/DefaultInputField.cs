/*
 * Input-field control that holds the settings for a labelled text field: watermark and attention
 * texts, error state, length limit, padding, border height and read-only and focus flags. A
 * template or subclass reads these settings. Callers can supply the inner field and a side button
 * as the TextField and TextFieldButton elements. When either changes, OnPropertyChanged moves it
 * into this control's logical tree and takes the previous element out. Assigning Text through its
 * wrapper keeps IsTextFieldEmpty in step with it.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.Input.DefaultInputFields;

public class DefaultInputField : UserControl
{
    /// <summary>
    /// Both element-valued properties, this one and TextField, share OnPropertyChanged. Because of
    /// that, the supplied Button and UIElement become logical children of this control.
    /// </summary>
    public static readonly DependencyProperty TextFieldButtonProperty = DependencyProperty.Register(nameof(TextFieldButton), typeof(Button), typeof(DefaultInputField), new PropertyMetadata(null, OnPropertyChanged));
    public static readonly DependencyProperty TextFieldProperty = DependencyProperty.Register(nameof(TextField), typeof(UIElement), typeof(DefaultInputField), new PropertyMetadata(null, OnPropertyChanged));
    public static readonly DependencyProperty WatermarkTextProperty = DependencyProperty.Register(nameof(WatermarkText), typeof(string), typeof(DefaultInputField), new PropertyMetadata(string.Empty));
    public static readonly DependencyProperty AttentionWatermarkTextProperty = DependencyProperty.Register(nameof(AttentionWatermarkText), typeof(string), typeof(DefaultInputField), new PropertyMetadata(string.Empty));
    public static readonly DependencyProperty IsAttentionWatermarkVisibleProperty = DependencyProperty.Register(nameof(IsAttentionWatermarkVisible), typeof(bool), typeof(DefaultInputField), new PropertyMetadata(false));
    /// <summary>
    /// The default is int.MaxValue, so the length stays unlimited until a caller sets a smaller
    /// value.
    /// </summary>
    public static readonly DependencyProperty MaxTextLengthProperty = DependencyProperty.Register(nameof(MaxTextLength), typeof(int), typeof(DefaultInputField), new PropertyMetadata(int.MaxValue));
    public static readonly DependencyProperty ErrorTextProperty = DependencyProperty.Register(nameof(ErrorText), typeof(string), typeof(DefaultInputField), new PropertyMetadata(string.Empty));
    /// <summary>
    /// This starts as true to match the empty default of TextProperty. Only the Text setter updates
    /// it afterwards.
    /// </summary>
    public static readonly DependencyProperty IsTextFieldEmptyProperty = DependencyProperty.Register(nameof(IsTextFieldEmpty), typeof(bool), typeof(DefaultInputField), new PropertyMetadata(true));
    public static readonly DependencyProperty IsWatermarkVisibleProperty = DependencyProperty.Register(nameof(IsWatermarkVisible), typeof(bool), typeof(DefaultInputField), new PropertyMetadata(true));
    public static readonly DependencyProperty TextProperty = DependencyProperty.Register(nameof(Text), typeof(string), typeof(DefaultInputField), new PropertyMetadata(string.Empty));
    public static readonly DependencyProperty IsButtonVisibleProperty = DependencyProperty.Register(nameof(IsButtonVisible), typeof(bool), typeof(DefaultInputField), new PropertyMetadata(true));
    public static readonly DependencyProperty FocusOnLoadProperty = DependencyProperty.Register(nameof(FocusOnLoad), typeof(bool), typeof(DefaultInputField), new PropertyMetadata(false));
    public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register(nameof(IsReadOnly), typeof(bool), typeof(DefaultInputField), new PropertyMetadata(false));
    /// <summary>
    /// Thickness takes the order left, top, right, bottom, so the default insets watermarks by 16
    /// on the left, 8 on the right and 10 above and below.
    /// </summary>
    public static readonly DependencyProperty WatermarksTextPaddingProperty = DependencyProperty.Register(nameof(WatermarksTextPadding), typeof(Thickness), typeof(DefaultInputField), new PropertyMetadata(new Thickness(16, 10, 8, 10)));
    public static readonly DependencyProperty HasErrorProperty = DependencyProperty.Register(nameof(HasError), typeof(bool), typeof(DefaultInputField), new PropertyMetadata(false));
    /// <summary>
    /// The default border height is 56.0 device-independent units.
    /// </summary>
    public static readonly DependencyProperty BorderHeightProperty = DependencyProperty.Register(nameof(BorderHeight), typeof(double), typeof(DefaultInputField), new PropertyMetadata(56.0));

    public Button TextFieldButton
    {
        get => (Button)GetValue(TextFieldButtonProperty);
        set => SetValue(TextFieldButtonProperty, value);
    }

    public UIElement TextField
    {
        get => (UIElement)GetValue(TextFieldProperty);
        set => SetValue(TextFieldProperty, value);
    }

    public string WatermarkText
    {
        get => (string)GetValue(WatermarkTextProperty);
        set => SetValue(WatermarkTextProperty, value);
    }

    public string AttentionWatermarkText
    {
        // The stored value is converted with ToString rather than cast. With the default empty
        // string, that returns the empty string.
        get => GetValue(AttentionWatermarkTextProperty).ToString()!;
        set => SetValue(AttentionWatermarkTextProperty, value);
    }

    public bool IsAttentionWatermarkVisible
    {
        get => (bool)GetValue(IsAttentionWatermarkVisibleProperty);
        set => SetValue(IsAttentionWatermarkVisibleProperty, value);
    }

    public string ErrorText
    {
        get => (string)GetValue(ErrorTextProperty);
        set => SetValue(ErrorTextProperty, value);
    }

    public bool IsTextFieldEmpty
    {
        get => (bool)GetValue(IsTextFieldEmptyProperty);
        set => SetValue(IsTextFieldEmptyProperty, value);
    }

    public bool IsWatermarkVisible
    {
        get => (bool)GetValue(IsWatermarkVisibleProperty);
        set => SetValue(IsWatermarkVisibleProperty, value);
    }

    public string Text
    {
        get => (string)GetValue(TextProperty);
        // IsTextFieldEmpty is recomputed only when Text is assigned through this wrapper. A
        // binding or a SetValue call on TextProperty writes the value without running this setter.
        // For example, assigning "" sets IsTextFieldEmpty to true, and assigning "a" sets it to
        // false.
        set
        {
            SetValue(TextProperty, value);
            IsTextFieldEmpty = string.IsNullOrEmpty(Text);
        }
    }

    public int MaxTextLength
    {
        get => (int)GetValue(MaxTextLengthProperty);
        set => SetValue(MaxTextLengthProperty, value);
    }

    public bool IsButtonVisible
    {
        get => (bool)GetValue(IsButtonVisibleProperty);
        set => SetValue(IsButtonVisibleProperty, value);
    }

    public bool FocusOnLoad
    {
        get => (bool)GetValue(FocusOnLoadProperty);
        set => SetValue(FocusOnLoadProperty, value);
    }

    public bool IsReadOnly
    {
        get => (bool)GetValue(IsReadOnlyProperty);
        set => SetValue(IsReadOnlyProperty, value);
    }

    public Thickness WatermarksTextPadding
    {
        get => (Thickness)GetValue(WatermarksTextPaddingProperty);
        set => SetValue(WatermarksTextPaddingProperty, value);
    }

    public double BorderHeight
    {
        get => (double)GetValue(BorderHeightProperty);
        set => SetValue(BorderHeightProperty, value);
    }

    public bool HasError
    {
        get => (bool)GetValue(HasErrorProperty);
        set => SetValue(HasErrorProperty, value);
    }

    /// <summary>
    /// On each change the old element is removed before the new one is added. Both steps are
    /// skipped for null, so setting TextField to null only detaches the previous element, and
    /// assigning the first element only attaches it.
    /// </summary>
    private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var inputField = (DefaultInputField)d;
        if (e.OldValue != null)
        {
            inputField.RemoveLogicalChild(e.OldValue);
        }

        if (e.NewValue != null)
        {
            inputField.AddLogicalChild(e.NewValue);
        }
    }
}
