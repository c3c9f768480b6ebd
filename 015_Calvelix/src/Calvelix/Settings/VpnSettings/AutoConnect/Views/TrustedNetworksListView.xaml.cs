using System.Windows.Controls;

namespace Calvelix.Settings.VpnSettings.AutoConnect.Views;

/// <summary>
/// Interaction logic for TrustedNetworksListView.xaml
/// </summary>
public partial class TrustedNetworksListView : UserControl
{
    public TrustedNetworksListView()
    {
        // Loads the XAML markup, which declares no child elements of its own.
        InitializeComponent();
    }
}
