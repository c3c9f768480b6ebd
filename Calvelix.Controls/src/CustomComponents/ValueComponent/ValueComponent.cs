using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.CustomComponents.ValueComponent;

/// <summary>
/// Represents a custom value component with a value, description, tooltip, state, direction, and button action.
/// </summary>
public class ValueComponent : Button
{
    /// <summary>
    /// Text shown as the main value.
    /// </summary>
    public static readonly DependencyProperty ValueProperty =
        DependencyProperty.Register(
            nameof(Value),
            typeof(string),
            typeof(ValueComponent));

    public static readonly DependencyProperty DescriptionProperty =
        DependencyProperty.Register(
            nameof(Description),
            typeof(string),
            typeof(ValueComponent));

    public static readonly DependencyProperty ToolTipTextProperty =
        DependencyProperty.Register(
            nameof(ToolTipText),
            typeof(string),
            typeof(ValueComponent));

    /// <summary>
    /// No default is given, so both state properties start at the SafetyState value of zero.
    /// </summary>
    public static readonly DependencyProperty ValueStateProperty =
        DependencyProperty.Register(
            nameof(ValueState),
            typeof(SafetyState),
            typeof(ValueComponent));

    public static readonly DependencyProperty DescriptionStateProperty =
        DependencyProperty.Register(
            nameof(DescriptionState),
            typeof(SafetyState),
            typeof(ValueComponent));

    /// <summary>
    /// No default is given, so Direction starts at TextAlignment.Left, the value of zero.
    /// </summary>
    public static readonly DependencyProperty DirectionProperty =
        DependencyProperty.Register(
            nameof(Direction),
            typeof(TextAlignment),
            typeof(ValueComponent));

    public static readonly DependencyProperty ButtonActionProperty =
        DependencyProperty.Register(
            nameof(ButtonAction),
            typeof(Action),
            typeof(ValueComponent),
            new PropertyMetadata(default(Action)));


    /// <summary>
    /// Points the default style key at this type so theme lookup finds the ValueComponent style
    /// instead of the Button style.
    /// </summary>
    static ValueComponent()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(ValueComponent), new FrameworkPropertyMetadata(typeof(ValueComponent)));
    }

    public ValueComponent()
    {
        // The style is read directly from application resources, so a ValueComponentStyle entry
        // must exist and Application.Current must be set. Assigning Style here also overrides the
        // default style key lookup.
        Style = (Style)Application.Current.Resources["ValueComponentStyle"];

        // A click on the button invokes ButtonAction instead of requiring a command binding.
        Click += OnClick;
    }

    /// <summary>
    /// Gets or sets the value of the component.
    /// </summary>
    public string? Value
    {
        get => (string?)GetValue(ValueProperty);
        set => SetValue(ValueProperty, value);
    }

    /// <summary>
    /// Gets or sets the description of the component.
    /// </summary>
    public string? Description
    {
        get => (string?)GetValue(DescriptionProperty);
        set => SetValue(DescriptionProperty, value);
    }

    /// <summary>
    /// Gets or sets the tooltip text of the component.
    /// </summary>
    public string? ToolTipText
    {
        get => (string?)GetValue(ToolTipTextProperty);
        set => SetValue(ToolTipTextProperty, value);
    }

    /// <summary>
    /// Gets or sets the state of the component's value.
    /// </summary>
    public SafetyState ValueState
    {
        get => (SafetyState)GetValue(ValueStateProperty);
        set => SetValue(ValueStateProperty, value);
    }

    /// <summary>
    /// Gets or sets the state of the component's description.
    /// </summary>
    public SafetyState DescriptionState
    {
        get => (SafetyState)GetValue(DescriptionStateProperty);
        set => SetValue(DescriptionStateProperty, value);
    }

    /// <summary>
    /// Gets or sets the direction of the text in the component.
    /// </summary>
    public TextAlignment Direction
    {
        get => (TextAlignment)GetValue(DirectionProperty);
        set => SetValue(DirectionProperty, value);
    }

    /// <summary>
    /// Gets or sets the action to be executed when the component's button is clicked.
    /// </summary>
    public Action? ButtonAction
    {
        get => (Action?)GetValue(ButtonActionProperty);
        set => SetValue(ButtonActionProperty, value);
    }

    private void OnClick(object sender, RoutedEventArgs e)
    {
        // When no action is set, a click does nothing.
        ButtonAction?.Invoke();
    }
}
