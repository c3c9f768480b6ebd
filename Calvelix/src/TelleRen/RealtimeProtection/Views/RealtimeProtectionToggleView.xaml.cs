using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using TelleRen.Settings.ViewModels;

namespace TelleRen.RealtimeProtection.Views;

public partial class RealtimeProtectionToggleView: UserControl
{
    /// <summary>
    /// ToggleRealTimeProtection takes the new state, which the naming conventions cannot pass.
    /// </summary>
    private async void OnToggleClick(object sender, RoutedEventArgs e)
    {
        if (DataContext is RealtimeProtectionToggleViewModel viewModel)
        {
            await viewModel.ToggleRealTimeProtection(((ToggleButton)sender).IsChecked == true);
        }
    }
}
