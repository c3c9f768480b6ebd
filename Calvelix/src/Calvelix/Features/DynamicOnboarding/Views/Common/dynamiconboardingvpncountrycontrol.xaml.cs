/*
 * Defines a user control that carries a country entry made of a flag image, a title and a
 * description, all supplied by the host through dependency properties. The wrappers only read and
 * write the property store, and the constructor loads the markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Calvelix.Features.DynamicOnboarding.Views.Common;

public partial class DynamicOnboardingVpnCountryControl : UserControl
{
    /// <summary>
    /// None of the three has default metadata, so each is null until a host sets or binds it.
    /// </summary>
    public static readonly DependencyProperty FlagProperty = DependencyProperty.Register(nameof(Flag), typeof(ImageSource), typeof(DynamicOnboardingVpnCountryControl));
    public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(nameof(Title), typeof(string), typeof(DynamicOnboardingVpnCountryControl));
    public static readonly DependencyProperty DescriptionProperty = DependencyProperty.Register(nameof(Description), typeof(string), typeof(DynamicOnboardingVpnCountryControl));

    public DynamicOnboardingVpnCountryControl()
    {
        InitializeComponent();
    }

    public ImageSource Flag
    {
        get => (ImageSource)GetValue(FlagProperty);
        set => SetValue(FlagProperty, value);
    }

    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public string Description
    {
        get => (string)GetValue(DescriptionProperty);
        set => SetValue(DescriptionProperty, value);
    }
}
