/*
 * Defines a templated WPF control for antivirus pop-ups. All of its content comes through
 * dependency properties: an icon type, a headline, a description, up to three labelled actions,
 * and five UIElement slots that the template can place around the header, the middle and the
 * action row. The static constructor points WPF at the theme style keyed by this type.
 * OnApplyTemplate then finds the named button parts of that template and wires each Click to a
 * handler that invokes the matching Action property. Values flow in through bindings or setters,
 * and clicks flow back out through the delegates held in those properties.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Calvelix.Notifications.AntivirusNotifications;

public class AntivirusNotificationBase : UserControl
{
    /// <summary>
    /// Registered without metadata, so until it is set it holds the default value of
    /// AntivirusIconType. The same applies to every property below that passes no PropertyMetadata,
    /// and their reference-typed values start as null.
    /// </summary>
    public static readonly DependencyProperty NotificationTypeProperty = DependencyProperty.Register(
        nameof(NotificationType), 
        typeof(AntivirusIconType), 
        typeof(AntivirusNotificationBase));

    public static readonly DependencyProperty MainTextProperty = DependencyProperty.Register(
        nameof(MainText), 
        typeof(string), 
        typeof(AntivirusNotificationBase));

    public static readonly DependencyProperty DescriptionProperty = DependencyProperty.Register(
        nameof(Description), 
        typeof(string), 
        typeof(AntivirusNotificationBase));
    
    /// <summary>
    /// This is the only property with explicit metadata, so it starts at 10 rather than 0. Nothing
    /// here clamps it, so zero or negative values reach the template as set.
    /// </summary>
    public static readonly DependencyProperty MaxDescriptionLinesProperty = DependencyProperty.Register(
        nameof(MaxDescriptionLines), 
        typeof(int), 
        typeof(AntivirusNotificationBase),
        new PropertyMetadata(10));

    public static readonly DependencyProperty PrimaryActionTextProperty = DependencyProperty.Register(
        nameof(PrimaryActionText), 
        typeof(string), 
        typeof(AntivirusNotificationBase));
    
    public static readonly DependencyProperty SecondaryActionTextProperty = DependencyProperty.Register(
        nameof(SecondaryActionText), 
        typeof(string), 
        typeof(AntivirusNotificationBase));

    public static readonly DependencyProperty TertiaryActionTextProperty = DependencyProperty.Register(
        nameof(TertiaryActionText), 
        typeof(string), 
        typeof(AntivirusNotificationBase));

    /// <summary>
    /// The action properties hold plain delegates rather than commands, so an Action-typed view
    /// model property can be bound straight to them. The click handlers read them at click time, so
    /// rebinding after the template is applied still takes effect.
    /// </summary>
    public static readonly DependencyProperty PrimaryActionProperty = DependencyProperty.Register(
        nameof(PrimaryAction), 
        typeof(Action), 
        typeof(AntivirusNotificationBase));
    
    public static readonly DependencyProperty SecondaryActionProperty = DependencyProperty.Register(
        nameof(SecondaryAction), 
        typeof(Action), 
        typeof(AntivirusNotificationBase));
    
    public static readonly DependencyProperty TertiaryActionProperty = DependencyProperty.Register(
        nameof(TertiaryAction), 
        typeof(Action), 
        typeof(AntivirusNotificationBase));

    /// <summary>
    /// OnApplyTemplate wires no button to this delegate, so only code or template elements that
    /// read the property can reach it.
    /// </summary>
    public static readonly DependencyProperty ExitActionProperty = DependencyProperty.Register(
        nameof(ExitAction), 
        typeof(Action), 
        typeof(AntivirusNotificationBase));
    
    /// <summary>
    /// The slots accept any UIElement so a view can inject extra content. An element can have only
    /// one parent in the visual tree, so one instance cannot fill two slots at once.
    /// </summary>
    public static readonly DependencyProperty PreHeaderSlotProperty = DependencyProperty.Register(
        nameof(PreHeaderSlot),
        typeof(UIElement),
        typeof(AntivirusNotificationBase));
    
    public static readonly DependencyProperty PostHeaderSlotProperty = DependencyProperty.Register(
        nameof(PostHeaderSlot),
        typeof(UIElement),
        typeof(AntivirusNotificationBase));
    
    public static readonly DependencyProperty MiddleSlotProperty = DependencyProperty.Register(
        nameof(MiddleSlot),
        typeof(UIElement),
        typeof(AntivirusNotificationBase));
    
    public static readonly DependencyProperty PreActionsSlotProperty = DependencyProperty.Register(
        nameof(PreActionsSlot),
        typeof(UIElement),
        typeof(AntivirusNotificationBase));
    
    public static readonly DependencyProperty PostActionsSlotProperty = DependencyProperty.Register(
        nameof(PostActionsSlot),
        typeof(UIElement),
        typeof(AntivirusNotificationBase));

    static AntivirusNotificationBase()
    {
        // Without this override WPF would look for the style keyed by UserControl, and this
        // control's template would not be applied. Derived types such as
        // GenericAntivirusNotificationView inherit this key unless they override it again.
        DefaultStyleKeyProperty.OverrideMetadata(typeof(AntivirusNotificationBase),
            new FrameworkPropertyMetadata(typeof(AntivirusNotificationBase)));
    }

    /// <summary>
    /// The default template's action buttons (Themes/Generic.xaml) call the handlers below.
    /// </summary>
    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        // GetTemplateChild returns null for a missing name, and the pattern rejects both null and
        // non-button elements. A template that omits any of the three parts therefore leaves that
        // action unwired instead of throwing.
        if (GetTemplateChild("PART_PrimaryAction") is ButtonBase primary) primary.Click += OnPrimaryAction;
        if (GetTemplateChild("PART_SecondaryAction") is ButtonBase secondary) secondary.Click += OnSecondaryAction;
        if (GetTemplateChild("PART_TertiaryAction") is ButtonBase tertiary) tertiary.Click += OnTertiaryAction;
    }

    /// <summary>
    /// Click handlers of the template's buttons. The null-conditional call lets a button be clicked
    /// when its action was never bound.
    /// </summary>
    public void OnPrimaryAction(object sender, RoutedEventArgs e)
    {
        // The delegate runs on the UI thread inside the Click event, so an exception it throws
        // escapes through the click.
        PrimaryAction?.Invoke();
    }
    
    public void OnSecondaryAction(object sender, RoutedEventArgs e)
    {
        SecondaryAction?.Invoke();
    }
    
    public void OnTertiaryAction(object sender, RoutedEventArgs e)
    {
        TertiaryAction?.Invoke();
    }

    /// <summary>
    /// These CLR wrappers only forward to GetValue and SetValue. Bindings and styles set the
    /// dependency property directly, so logic added to a setter here would not run for bound
    /// values.
    /// </summary>
    public AntivirusIconType NotificationType
    {
        get => (AntivirusIconType)GetValue(NotificationTypeProperty);
        set => SetValue(NotificationTypeProperty, value);
    }

    public string MainText
    {
        get => (string) GetValue(MainTextProperty);
        set => SetValue(MainTextProperty, value);
    }

    public string Description
    {
        get => (string) GetValue(DescriptionProperty);
        set => SetValue(DescriptionProperty, value);
    }

    /// <summary>
    /// When nothing was set, GetValue returns the registered default of 10.
    /// </summary>
    public int MaxDescriptionLines
    {
        get => (int) GetValue(MaxDescriptionLinesProperty);
        set => SetValue(MaxDescriptionLinesProperty, value);
    }

    public string PrimaryActionText
    {
        get => (string) GetValue(PrimaryActionTextProperty);
        set => SetValue(PrimaryActionTextProperty, value);
    }
    
    public string SecondaryActionText
    {
        get => (string) GetValue(SecondaryActionTextProperty);
        set => SetValue(SecondaryActionTextProperty, value);
    }
    
    public string TertiaryActionText
    {
        get => (string) GetValue(TertiaryActionTextProperty);
        set => SetValue(TertiaryActionTextProperty, value);
    }

    public Action PrimaryAction
    {
        get => (Action) GetValue(PrimaryActionProperty);
        set => SetValue(PrimaryActionProperty, value);
    }
    
    public Action SecondaryAction
    {
        get => (Action) GetValue(SecondaryActionProperty);
        set => SetValue(SecondaryActionProperty, value);
    }
    
    public Action TertiaryAction
    {
        get => (Action) GetValue(TertiaryActionProperty);
        set => SetValue(TertiaryActionProperty, value);
    }

    public Action ExitAction
    {
        get => (Action) GetValue(ExitActionProperty);
        set => SetValue(ExitActionProperty, value);
    }
    
    public UIElement PreHeaderSlot
    {
        get => (UIElement) GetValue(PreHeaderSlotProperty);
        set => SetValue(PreHeaderSlotProperty, value);
    }
    
    public UIElement PostHeaderSlot
    {
        get => (UIElement) GetValue(PostHeaderSlotProperty);
        set => SetValue(PostHeaderSlotProperty, value);
    }
    
    public UIElement MiddleSlot
    {
        get => (UIElement) GetValue(MiddleSlotProperty);
        set => SetValue(MiddleSlotProperty, value);
    }
    
    public UIElement PreActionsSlot
    {
        get => (UIElement) GetValue(PreActionsSlotProperty);
        set => SetValue(PreActionsSlotProperty, value);
    }
    
    public UIElement PostActionsSlot
    {
        get => (UIElement) GetValue(PostActionsSlotProperty);
        set => SetValue(PostActionsSlotProperty, value);
    }
}
