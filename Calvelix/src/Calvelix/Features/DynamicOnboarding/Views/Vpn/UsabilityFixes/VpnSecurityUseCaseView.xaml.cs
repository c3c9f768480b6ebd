/*
 * WPF user control for the VPN security use-case step. It exposes four string dependency
 * properties for country code, country, city and IP address, which a host binds or sets for the
 * markup to show. Each property defaults to null until it is assigned. The CLR wrappers only
 * forward to GetValue and SetValue.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Features.DynamicOnboarding.Views.Vpn.UsabilityFixes;

public partial class VpnSecurityUseCaseView : UserControl
{
    /// <summary>
    /// nameof keeps the registered name matched to the wrapper property. XAML relies on that name
    /// when it resolves a binding target.
    /// </summary>
    public static readonly DependencyProperty CountryCodeProperty = DependencyProperty.Register(
        nameof(CountryCode),
        typeof(string),
        typeof(VpnSecurityUseCaseView),
        new PropertyMetadata(null)
    );

    public static readonly DependencyProperty CountryProperty = DependencyProperty.Register(
        nameof(Country),
        typeof(string),
        typeof(VpnSecurityUseCaseView),
        new PropertyMetadata(null)
    );
    
    public static readonly DependencyProperty CityProperty = DependencyProperty.Register(
        nameof(City),
        typeof(string),
        typeof(VpnSecurityUseCaseView),
        new PropertyMetadata(null)
    );
   
    public static readonly DependencyProperty IpAddressProperty = DependencyProperty.Register(
        nameof(IpAddress),
        typeof(string),
        typeof(VpnSecurityUseCaseView),
        new PropertyMetadata(null)
    );

    /// <summary>
    /// Bound values arrive through SetValue without passing this wrapper, so keep the wrapper free
    /// of extra logic.
    /// </summary>
    public string CountryCode
    {
        get => (string)GetValue(CountryCodeProperty);
        set => SetValue(CountryCodeProperty, value);
    }
    
    public string Country
    {
        get => (string)GetValue(CountryProperty);
        set => SetValue(CountryProperty, value);
    }

    public string City
    {
        get => (string)GetValue(CityProperty);
        set => SetValue(CityProperty, value);
    }

    public string IpAddress
    {
        get => (string)GetValue(IpAddressProperty);
        set => SetValue(IpAddressProperty, value);
    }

    public VpnSecurityUseCaseView()
    {
        InitializeComponent();
    }
}
