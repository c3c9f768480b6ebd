/*
 * Code-behind for a card control that exposes primary text, secondary text, a type string and an
 * icon as dependency properties for its XAML to bind to. It also re-exposes the left-button-up
 * event of a VirusTag element taken from its control template. The event and the lookup helper
 * share one rule: the template must already be applied whenever handlers are added or removed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Calvelix.Controls.Misc.Antivirus;

public partial class CalvelixVirusCard
{
    /// <summary>
    /// Handlers are attached directly to the VirusTag instance found at that moment. Subscribing
    /// before the template is applied therefore fails, and if the template is applied again later,
    /// the new VirusTag carries none of the earlier handlers. Removal looks the element up again,
    /// so it only takes effect while the same instance is still in place.
    /// </summary>
    public event MouseButtonEventHandler? VirusTagMouseLeftButtonUp
    {
        add => GetVirusTag().MouseLeftButtonUp += value;
        remove => GetVirusTag().MouseLeftButtonUp -= value;
    }

    /// <summary>
    /// The three string properties default to string.Empty, so getters and bindings see an empty
    /// string rather than null until a value is set.
    /// </summary>
    public static readonly DependencyProperty PrimaryTextProperty =
        DependencyProperty.Register(name: nameof(PrimaryText),
                                    propertyType: typeof(string),
                                    ownerType: typeof(CalvelixVirusCard),
                                    typeMetadata: new PropertyMetadata(string.Empty));

    public static readonly DependencyProperty SecondaryTextProperty =
        DependencyProperty.Register(name: nameof(SecondaryText),
                                    propertyType: typeof(string),
                                    ownerType: typeof(CalvelixVirusCard),
                                    typeMetadata: new PropertyMetadata(string.Empty));

    public static readonly DependencyProperty TypeProperty =
        DependencyProperty.Register(name: nameof(Type),
                                    propertyType: typeof(string),
                                    ownerType: typeof(CalvelixVirusCard),
                                    typeMetadata: new PropertyMetadata(string.Empty));

    /// <summary>
    /// IconSource has a null default, so its getter returns null until an image is assigned.
    /// </summary>
    public static readonly DependencyProperty IconSourceProperty =
        DependencyProperty.Register(name: nameof(IconSource),
                                    propertyType: typeof(ImageSource),
                                    ownerType: typeof(CalvelixVirusCard),
                                    typeMetadata: new FrameworkPropertyMetadata(defaultValue: null));

    public string PrimaryText
    {
        get => (string)GetValue(PrimaryTextProperty);
        set => SetValue(PrimaryTextProperty, value);
    }

    public string SecondaryText
    {
        get => (string)GetValue(SecondaryTextProperty);
        set => SetValue(SecondaryTextProperty, value);
    }

    public string Type
    {
        get => (string)GetValue(TypeProperty);
        set => SetValue(TypeProperty, value);
    }

    public ImageSource IconSource
    {
        get => (ImageSource)GetValue(IconSourceProperty);
        set => SetValue(IconSourceProperty, value);
    }

    /// <summary>
    /// Finds the template part named VirusTag. Template is null when no template is set, a missing
    /// part yields null, and the cast throws if the part has another type.
    /// </summary>
    private VirusTag GetVirusTag()
    {
        return (VirusTag)Template.FindName(name: "VirusTag", templatedParent: this)!;
    }

    public CalvelixVirusCard()
    {
        InitializeComponent();
    }
}
