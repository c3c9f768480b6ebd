/*
 * Text box with watermark, delete and edit support, drawn by a default style keyed on its own
 * type. The constructor hooks Loaded for optional first focus and TextChanged to keep IsTextEmpty
 * in step with Text, so styles can show or hide parts by emptiness. DeleteCommand raises
 * DeleteButtonClick if it has a subscriber and clears the text otherwise. EditCommand only raises
 * EditButtonClick. Pressing Escape also empties the box.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;

namespace Calvelix.Controls.Input;

public class CalvelixTextBox : TextBox
{
    public static readonly DependencyProperty WatermarkProperty = DependencyProperty.Register(
        "Watermark", typeof(string), typeof(CalvelixTextBox), new PropertyMetadata(string.Empty));

    public static readonly DependencyProperty ShowWatermarkProperty = DependencyProperty.Register(
        "ShowWatermark", typeof(bool), typeof(CalvelixTextBox), new PropertyMetadata(true));

    public static readonly DependencyProperty ShowDeleteProperty = DependencyProperty.Register("ShowDelete", typeof(bool),
        typeof(CalvelixTextBox), new PropertyMetadata(true));

    /// <summary>
    /// Starts true because a new box has no text. It is recomputed on every TextChanged, so a value
    /// set directly lasts only until the next text change.
    /// </summary>
    public static readonly DependencyProperty IsTextEmptyProperty = DependencyProperty.Register(
        "IsTextEmpty", typeof(bool), typeof(CalvelixTextBox), new PropertyMetadata(true));

    public static readonly DependencyProperty IsEditProperty = DependencyProperty.Register(
        "IsEdit", typeof(bool), typeof(CalvelixTextBox), new PropertyMetadata(false));

    public static readonly DependencyProperty FocusOnLoadProperty = DependencyProperty.Register(
        "FocusOnLoad", typeof(bool), typeof(CalvelixTextBox), new PropertyMetadata(false));

    public static readonly DependencyProperty PassiveWatermarkMarginProperty = DependencyProperty.Register(
        "PassiveWatermarkMargin", typeof(Thickness), typeof(CalvelixTextBox), new PropertyMetadata(default(Thickness)));

    public static readonly DependencyProperty ActiveWatermarkMarginProperty = DependencyProperty.Register(
        "ActiveWatermarkMargin", typeof(Thickness), typeof(CalvelixTextBox), new PropertyMetadata(default(Thickness)));

    public static readonly DependencyProperty DeleteButtonMarginProperty = DependencyProperty.Register(
        "DeleteButtonMargin", typeof(Thickness), typeof(CalvelixTextBox), new PropertyMetadata(default(Thickness)));

    static CalvelixTextBox()
    {
        // Makes WPF look up the default style for this type rather than for TextBox, so the
        // control's template comes from that style.
        DefaultStyleKeyProperty.OverrideMetadata(typeof(CalvelixTextBox), new FrameworkPropertyMetadata(typeof(CalvelixTextBox)));
    }

    public CalvelixTextBox()
    {
        Loaded += OnLoaded;
        TextChanged += OnTextChanged;
    }

    public event RoutedEventHandler? DeleteButtonClick;
    public event RoutedEventHandler? EditButtonClick;

    public string Watermark
    {
        get => (string)GetValue(WatermarkProperty);
        set => SetValue(WatermarkProperty, value);
    }

    public Thickness PassiveWatermarkMargin
    {
        get => (Thickness)GetValue(PassiveWatermarkMarginProperty);
        set => SetValue(PassiveWatermarkMarginProperty, value);
    }

    public Thickness ActiveWatermarkMargin
    {
        get => (Thickness)GetValue(ActiveWatermarkMarginProperty);
        set => SetValue(ActiveWatermarkMarginProperty, value);
    }

    public Thickness DeleteButtonMargin
    {
        get => (Thickness)GetValue(DeleteButtonMarginProperty);
        set => SetValue(DeleteButtonMarginProperty, value);
    }

    public bool ShowWatermark
    {
        get => (bool)GetValue(ShowWatermarkProperty);
        set => SetValue(ShowWatermarkProperty, value);
    }

    public bool ShowDelete
    {
        get => (bool)GetValue(ShowDeleteProperty);
        set => SetValue(ShowDeleteProperty, value);
    }

    public bool IsTextEmpty
    {
        get => (bool)GetValue(IsTextEmptyProperty);
        set => SetValue(IsTextEmptyProperty, value);
    }

    public bool IsEdit
    {
        get => (bool)GetValue(IsEditProperty);
        set => SetValue(IsEditProperty, value);
    }

    public bool FocusOnLoad
    {
        get => (bool)GetValue(FocusOnLoadProperty);
        set => SetValue(FocusOnLoadProperty, value);
    }

    /// <summary>
    /// Each read of DeleteCommand builds a new RelayCommand. A subscriber to DeleteButtonClick
    /// replaces the default clearing, and focus returns to the box in both cases.
    /// </summary>
    public ICommand DeleteCommand => new CommunityToolkit.Mvvm.Input.RelayCommand(() =>
    {
        if (DeleteButtonClick != null)
        {
            // The event args passed are null, so handlers must not read them.
            DeleteButtonClick(this, null);
        }
        else
        {
            Clear();
        }

        Focus();
    });

    public ICommand EditCommand => new CommunityToolkit.Mvvm.Input.RelayCommand(() =>
    {
        // As with delete, handlers receive null event args.
        EditButtonClick?.Invoke(this, null);
    });

    /// <inheritdoc />
    protected override void OnKeyDown(KeyEventArgs e)
    {
        // Escape is acted on only when nothing earlier in the route handled it. Setting Text to
        // empty raises TextChanged, which in turn sets IsTextEmpty to true.
        if (!e.Handled && e.Key == Key.Escape)
        {
            e.Handled = true;
            Text = string.Empty;
        }

        base.OnKeyDown(e);
    }

    private void OnTextChanged(object sender, TextChangedEventArgs e)
    {
        // Null and empty Text both count as empty.
        IsTextEmpty = string.IsNullOrEmpty(Text);
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        // Loaded can fire again after the box is unloaded and reattached, and the box takes focus
        // each time it does.
        if (FocusOnLoad)
        {
            Focus();
        }
    }
}
