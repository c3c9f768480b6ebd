using System.Windows;
using System.Windows.Controls;
using Calvelix.Features.SplitTunneling.Models;
using Calvelix.Features.SplitTunneling.ViewModels;

namespace Calvelix.Features.SplitTunneling.Views;

public partial class SplitTunnelingApplicationsView : UserControl
{
    /// <summary>
    /// An application's check box passes its row to ToggleApplication, which takes a parameter that
    /// the naming conventions cannot pass.
    /// </summary>
    private async void OnApplicationClick(object sender, RoutedEventArgs e)
    {
        if (DataContext is SplitTunnelingApplicationsViewModel viewModel && ((FrameworkElement)sender).DataContext is UserApplicationModel application)
        {
            await viewModel.ToggleApplication(application);
        }
    }
}
