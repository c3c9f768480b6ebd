using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using TelleRen.Settings.ViewModels;

namespace TelleRen.Settings.Views;

public partial class WebcamProtectionToggleView : UserControl
{
    /// <summary>
    /// ToggleWebcamProtection takes the new state, which the naming conventions cannot pass.
    /// </summary>
    private async void OnToggleClick(object sender, RoutedEventArgs e)
    {
        if (DataContext is WebcamProtectionToggleViewModel viewModel)
        {
            await viewModel.ToggleWebcamProtection(((ToggleButton)sender).IsChecked == true);
        }
    }
}
