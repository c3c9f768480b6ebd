/*
 * Code-behind for a list entry that shows an app's name and image with a remove button. Callers
 * subscribe to RemoveClick, which forwards to the Click routed event of the RemoveButton part in
 * the control template. Because of that forwarding, the template must be applied before handlers
 * are added or removed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Calvelix.Controls.Misc.Antivirus.TrustedApps;

public partial class TrustedAppItem
{
    /// <summary>
    /// Uses AddHandler with ButtonBase.ClickEvent on the button instance found at that moment. If
    /// the template is applied again later, the new button has none of these handlers, and removal
    /// only works while the same button is in place.
    /// </summary>
    public event RoutedEventHandler RemoveClick
    {
        add => GetRemoveButton()
           .AddHandler(routedEvent: ButtonBase.ClickEvent, handler: value);

        remove => GetRemoveButton()
           .RemoveHandler(routedEvent: ButtonBase.ClickEvent, handler: value);
    }

    /// <summary>
    /// All three properties are registered without metadata, so each starts as null, including the
    /// string-typed AppName and RemoveText.
    /// </summary>
    public static readonly DependencyProperty AppNameProperty
        = DependencyProperty.Register(name: nameof(AppName), propertyType: typeof(string), ownerType: typeof(TrustedAppItem));

    public static readonly DependencyProperty AppImageSourceProperty
        = DependencyProperty.Register(name: nameof(AppImageSource), propertyType: typeof(ImageSource), ownerType: typeof(TrustedAppItem));

    public static readonly DependencyProperty RemoveTextProperty
        = DependencyProperty.Register(name: nameof(RemoveText), propertyType: typeof(string), ownerType: typeof(TrustedAppItem));


    public string AppName
    {
        get => (string)GetValue(AppNameProperty);
        set => SetValue(AppNameProperty, value);
    }

    public string RemoveText
    {
        get => (string)GetValue(RemoveTextProperty);
        set => SetValue(RemoveTextProperty, value);
    }

    public ImageSource? AppImageSource
    {
        get => (ImageSource?)GetValue(AppImageSourceProperty);
        set => SetValue(AppImageSourceProperty, value);
    }

    /// <summary>
    /// Template is null when no template is set, and the cast throws if the part named RemoveButton
    /// is not a Button.
    /// </summary>
    private Button GetRemoveButton()
    {
        return (Button)Template.FindName(name: "RemoveButton", templatedParent: this)!;
    }

    public TrustedAppItem()
    {
        InitializeComponent();
    }
}
