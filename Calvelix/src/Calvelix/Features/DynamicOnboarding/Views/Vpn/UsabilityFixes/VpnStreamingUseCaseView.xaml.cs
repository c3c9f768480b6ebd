/*
 * WPF user control for the VPN streaming use-case step. It holds two parallel sets of string
 * dependency properties, a current location and an original location, each with country, city and
 * country code. A host binds or sets both sets so the markup can show them side by side. All six
 * properties default to null, and the CLR wrappers only forward to GetValue and SetValue.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Features.DynamicOnboarding.Views.Vpn.UsabilityFixes;

public partial class VpnStreamingUseCaseView : UserControl
{
    /// <summary>
    /// The Current and Original groups share the same three fields. Each Current property has an
    /// Original counterpart below with the same string type and null default.
    /// </summary>
    public static readonly DependencyProperty CurrentCountryProperty = DependencyProperty.Register(
        nameof(CurrentCountry),
        typeof(string),
        typeof(VpnStreamingUseCaseView),
        new PropertyMetadata(null)
    );
    
    public static readonly DependencyProperty CurrentCityProperty = DependencyProperty.Register(
        nameof(CurrentCity),
        typeof(string),
        typeof(VpnStreamingUseCaseView),
        new PropertyMetadata(null)
    );
    
    public static readonly DependencyProperty CurrentCountryCodeProperty = DependencyProperty.Register(
        nameof(CurrentCountryCode),
        typeof(string),
        typeof(VpnStreamingUseCaseView),
        new PropertyMetadata(null)
    );
    
    public static readonly DependencyProperty OriginalCountryProperty = DependencyProperty.Register(
        nameof(OriginalCountry),
        typeof(string),
        typeof(VpnStreamingUseCaseView),
        new PropertyMetadata(null)
    );
    
    public static readonly DependencyProperty OriginalCityProperty = DependencyProperty.Register(
        nameof(OriginalCity),
        typeof(string),
        typeof(VpnStreamingUseCaseView),
        new PropertyMetadata(null)
    );
   
    public static readonly DependencyProperty OriginalCountryCodeProperty = DependencyProperty.Register(
        nameof(OriginalCountryCode),
        typeof(string),
        typeof(VpnStreamingUseCaseView),
        new PropertyMetadata(null)
    );

    /// <summary>
    /// Bindings and styles set the value through SetValue directly and skip this wrapper. Logic
    /// added here would not run for bound updates.
    /// </summary>
    public string CurrentCountry
    {
        get => (string)GetValue(CurrentCountryProperty);
        set => SetValue(CurrentCountryProperty, value);
    }

    public string CurrentCity
    {
        get => (string)GetValue(CurrentCityProperty);
        set => SetValue(CurrentCityProperty, value);
    }

    public string CurrentCountryCode
    {
        get => (string)GetValue(CurrentCountryCodeProperty);
        set => SetValue(CurrentCountryCodeProperty, value);
    }

    /// <summary>
    /// This wrapper belongs to the original-location group. As with the current-location wrappers,
    /// its getter and setter should stay limited to GetValue and SetValue.
    /// </summary>
    public string OriginalCountry
    {
        get => (string)GetValue(OriginalCountryProperty);
        set => SetValue(OriginalCountryProperty, value);
    }
    
    public string OriginalCity
    {
        get => (string)GetValue(OriginalCityProperty);
        set => SetValue(OriginalCityProperty, value);
    }

    public string OriginalCountryCode
    {
        get => (string)GetValue(OriginalCountryCodeProperty);
        set => SetValue(OriginalCountryCodeProperty, value);
    }

    public VpnStreamingUseCaseView()
    {
        InitializeComponent();
    }
}
