/*
 * Header control with a text, a back button and a close button whose visibilities are bindable;
 * its Click event forwards subscriptions straight to the back button.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Headers;

public partial class HeaderView : UserControl
{
    /// <summary>
    /// Text defaults to an empty string, and the change callback copies each new value into
    /// HeaderTextBlock.
    /// </summary>
    private static readonly DependencyProperty _textProperty = DependencyProperty.Register(
        nameof(Text),
        typeof(string),
        typeof(HeaderView),
        new PropertyMetadata("", OnItemsPropertyChanged));

    /// <summary>
    /// The back button is visible unless set otherwise, while the close button below starts
    /// collapsed.
    /// </summary>
    private static readonly DependencyProperty _backButtonVisibilityProperty =
        DependencyProperty.Register(
            nameof(BackButtonVisibility), typeof(Visibility), typeof(HeaderView),
            new PropertyMetadata(Visibility.Visible));

    private static readonly DependencyProperty _closeButtonVisibilityProperty =
        DependencyProperty.Register(
            nameof(CloseButtonVisibility), typeof(Visibility), typeof(HeaderView),
            new PropertyMetadata(Visibility.Collapsed));

    public HeaderView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Handlers are attached to and removed from BackButton itself, so this event carries only
    /// back-button clicks.
    /// </summary>
    public event RoutedEventHandler Click
    {
        add => BackButton.Click += value;
        remove => BackButton.Click -= value;
    }

    public string Text
    {
        get => (string)GetValue(_textProperty);
        set => SetValue(_textProperty, value);
    }

    public Visibility BackButtonVisibility
    {
        get => (Visibility)GetValue(_backButtonVisibilityProperty);
        set => SetValue(_backButtonVisibilityProperty, value);
    }

    public Visibility CloseButtonVisibility
    {
        get => (Visibility)GetValue(_closeButtonVisibilityProperty);
        set => SetValue(_closeButtonVisibilityProperty, value);
    }

    private static void OnItemsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        ((HeaderView)d).HeaderTextBlock.Text = (string)e.NewValue;
    }
}
