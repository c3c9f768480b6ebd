/*
 * Base control for notifications. It holds the message text, a line limit, a button caption and
 * callback, icon and inversion flags, a close-after-action flag and an optional custom button as
 * dependency properties, so derived controls such as WarningNotification can bind their XAML to
 * them. OnButtonClick has the routed-event handler signature and runs the stored callback.
 */
namespace Calvelix.Controls.Notifications;

using System;
using System.Windows;
using System.Windows.Controls;

public class CalvelixNotification : UserControl
{
    public static readonly DependencyProperty TextProperty =
        DependencyProperty.Register(nameof(Text), typeof(string), typeof(CalvelixNotification));

    /// <summary>
    /// Defaults to 5 lines when no value is set.
    /// </summary>
    public static readonly DependencyProperty MaxLinesProperty =
        DependencyProperty.Register(nameof(MaxLines), typeof(int), typeof(CalvelixNotification), new(5));

    public static readonly DependencyProperty ButtonTextProperty =
        DependencyProperty.Register(nameof(ButtonText), typeof(string), typeof(CalvelixNotification));

    /// <summary>
    /// Stores a plain delegate rather than a command; it is called with no arguments.
    /// </summary>
    public static readonly DependencyProperty ButtonActionProperty =
        DependencyProperty.Register(nameof(ButtonAction), typeof(Action), typeof(CalvelixNotification));

    /// <summary>
    /// This flag and the next two are registered without metadata, so each reads as false until
    /// set.
    /// </summary>
    public static readonly DependencyProperty IsIconVisibleProperty =
        DependencyProperty.Register(nameof(IsIconVisible), typeof(bool), typeof(CalvelixNotification));

    public static readonly DependencyProperty IsInvertedProperty =
        DependencyProperty.Register(nameof(IsInverted), typeof(bool), typeof(CalvelixNotification));

    public static readonly DependencyProperty CloseAfterActionProperty =
        DependencyProperty.Register(nameof(CloseAfterAction), typeof(bool), typeof(CalvelixNotification));

    /// <summary>
    /// Lets a caller supply any element to use as the button; it is null when unset.
    /// </summary>
    public static readonly DependencyProperty CustomButtonProperty =
        DependencyProperty.Register(nameof(CustomButton), typeof(UIElement), typeof(CalvelixNotification));

    public UIElement CustomButton
    {
        get => (UIElement)this.GetValue(CustomButtonProperty);
        set => this.SetValue(CustomButtonProperty, value);
    }

    public string Text
    {
        get => (string)this.GetValue(TextProperty);
        set => this.SetValue(TextProperty, value);
    }

    /// <summary>
    /// The cast cannot fail, because the registration only accepts int values for this property.
    /// </summary>
    public int MaxLines
    {
        get => (int)this.GetValue(MaxLinesProperty);
        set => this.SetValue(MaxLinesProperty, value);
    }

    public string ButtonText
    {
        get => (string)this.GetValue(ButtonTextProperty);
        set => this.SetValue(ButtonTextProperty, value);
    }

    public Action ButtonAction
    {
        get => (Action)this.GetValue(ButtonActionProperty);
        set => this.SetValue(ButtonActionProperty, value);
    }

    public bool IsIconVisible
    {
        get => (bool)this.GetValue(IsIconVisibleProperty);
        set => this.SetValue(IsIconVisibleProperty, value);
    }

    public bool IsInverted
    {
        get => (bool)this.GetValue(IsInvertedProperty);
        set => this.SetValue(IsInvertedProperty, value);
    }

    public bool CloseAfterAction
    {
        get => (bool)this.GetValue(CloseAfterActionProperty);
        set => this.SetValue(CloseAfterActionProperty, value);
    }

    /// <summary>
    /// Does nothing when ButtonAction is null, so a notification without a callback can still be
    /// clicked safely.
    /// </summary>
    internal void OnButtonClick(object sender, RoutedEventArgs e)
        => this.ButtonAction?.Invoke();
}
