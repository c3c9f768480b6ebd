using System.Windows;
using System.Windows.Controls;
using Calvelix.Settings.VpnSettings.AutoConnect.Models;
using Calvelix.Settings.VpnSettings.AutoConnect.ViewModels;

namespace Calvelix.Settings.VpnSettings.AutoConnect.Views;

/// <summary>
/// Interaction logic for TrustedNetworksListView.xaml
/// </summary>
public partial class TrustedNetworksListView : UserControl
{
    public TrustedNetworksListView()
    {
        // Loads the XAML markup: the list of networks.
        InitializeComponent();
    }

    /// <summary>
    /// A network's check box passes its row to ToggleTrust, which takes a parameter that the naming
    /// conventions cannot pass.
    /// </summary>
    private async void OnNetworkClick(object sender, RoutedEventArgs e)
    {
        if (DataContext is TrustedNetworksListViewModel viewModel && ((FrameworkElement)sender).DataContext is NetworkUiModel network)
        {
            await viewModel.ToggleTrust(network);
        }
    }
}
