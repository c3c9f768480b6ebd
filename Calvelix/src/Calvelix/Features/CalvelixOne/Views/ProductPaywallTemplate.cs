/*
 * Provides a lookless paywall layout whose visual tree comes from a style rather than from code.
 * Four UIElement slots and one command are dependency properties, so a host can fill them in XAML
 * and the style's template can bind to them. The static constructor makes WPF look up that style
 * by this type.
 */
using CommunityToolkit.Mvvm.Input;
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Features.CalvelixOne.Views;

public class ProductPaywallTemplate : UserControl
{
    public UIElement ProductIllustration
    {
        get => (UIElement)GetValue(ProductIllustrationProperty);
        set => SetValue(ProductIllustrationProperty, value);
    }

    public UIElement ProductLogo
    {
        get => (UIElement)GetValue(ProductLogoProperty);
        set => SetValue(ProductLogoProperty, value);
    }

    public UIElement InfoSection
    {
        get => (UIElement)GetValue(InfoSectionProperty);
        set => SetValue(InfoSectionProperty, value);
    }

    public UIElement BottomContent
    {
        get => (UIElement)GetValue(BottomContentProperty);
        set => SetValue(BottomContentProperty, value);
    }

    public IRelayCommand ButtonCommand
    {
        get => (IRelayCommand)GetValue(ButtonCommandProperty);
        set => SetValue(ButtonCommandProperty, value);
    }

    /// <summary>
    /// None of these registrations pass metadata, so every slot and the command default to null and
    /// no change callback runs when a value is set. A template must therefore render sensibly when
    /// a slot is left unset.
    /// </summary>
    public static readonly DependencyProperty ProductIllustrationProperty =
        DependencyProperty.Register(nameof(ProductIllustration), typeof(UIElement), typeof(ProductPaywallTemplate));

    public static readonly DependencyProperty ProductLogoProperty =
        DependencyProperty.Register(nameof(ProductLogo), typeof(UIElement), typeof(ProductPaywallTemplate));

    public static readonly DependencyProperty InfoSectionProperty =
        DependencyProperty.Register(nameof(InfoSection), typeof(UIElement), typeof(ProductPaywallTemplate));

    public static readonly DependencyProperty BottomContentProperty =
        DependencyProperty.Register(nameof(BottomContent), typeof(UIElement), typeof(ProductPaywallTemplate));

    public static readonly DependencyProperty ButtonCommandProperty =
        DependencyProperty.Register(nameof(ButtonCommand), typeof(IRelayCommand), typeof(ProductPaywallTemplate));

    static ProductPaywallTemplate()
    {
        // Without this override the control would keep UserControl's default style key. With it,
        // WPF searches theme resources for a style keyed by this type, which supplies the template
        // that places the slots and the button.
        DefaultStyleKeyProperty.OverrideMetadata(typeof(ProductPaywallTemplate),
            new FrameworkPropertyMetadata(typeof(ProductPaywallTemplate)));
    }
}
