/*
 * WPF user control for the VPN-not-completed step. It exposes five string dependency properties
 * (country code, country, city, IP address and ISP) that a host can bind or set so the view's
 * markup can show them. Each property defaults to null until it is assigned. Each CLR wrapper only
 * forwards to GetValue and SetValue.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Features.DynamicOnboarding.Views.Vpn.UsabilityFixes;

public partial class VpnNotCompletedView : UserControl
{
    /// <summary>
    /// The property is registered under nameof(CountryCode), so its registered name stays matched
    /// to the wrapper property when either is renamed. XAML bindings and setters look up the
    /// property by this name.
    /// </summary>
    public static readonly DependencyProperty CountryCodeProperty = DependencyProperty.Register(
        nameof(CountryCode),
        typeof(string),
        typeof(VpnNotCompletedView),
        new PropertyMetadata(null)
    );

    public static readonly DependencyProperty CountryProperty = DependencyProperty.Register(
        nameof(Country),
        typeof(string),
        typeof(VpnNotCompletedView),
        new PropertyMetadata(null)
    );
    
    public static readonly DependencyProperty CityProperty = DependencyProperty.Register(
        nameof(City),
        typeof(string),
        typeof(VpnNotCompletedView),
        new PropertyMetadata(null)
    );
   
    public static readonly DependencyProperty IpAddressProperty = DependencyProperty.Register(
        nameof(IpAddress),
        typeof(string),
        typeof(VpnNotCompletedView),
        new PropertyMetadata(null)
    );
    
    public static readonly DependencyProperty IspProperty = DependencyProperty.Register(
        nameof(Isp),
        typeof(string),
        typeof(VpnNotCompletedView),
        new PropertyMetadata(null)
    );

    /// <summary>
    /// WPF bindings and styles write values through SetValue directly and skip this wrapper. Any
    /// logic added to the getter or setter would not run for bound values.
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

    public string Isp
    {
        get => (string)GetValue(IspProperty);
        set => SetValue(IspProperty, value);
    }

    public VpnNotCompletedView()
    {
        InitializeComponent();
    }
}
