/*
 * Code-behind that forwards toggle clicks to the settings view model, passing each toggle's
 * checked state as the new value; a click does nothing when the DataContext is not that view
 * model.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using TelleRen.ExternalDevices.ViewModels;

namespace TelleRen.ExternalDevices.Views;

public partial class ExternalStorageScanSettingsView : UserControl
{
    public ExternalStorageScanSettingsView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The toggle methods take the new state, which the naming conventions cannot pass.
    /// </summary>
    private async void OnNotificationsToggleClick(object sender, RoutedEventArgs e)
    {
        if (DataContext is ExternalStorageScanSettingsViewModel viewModel)
        {
            // IsChecked == true maps an unset (null) state to false, so only a checked toggle
            // enables; the cast expects the sender to be a ToggleButton and throws otherwise.
            await viewModel.ToggleExternalDeviceScanNotifications(((ToggleButton)sender).IsChecked == true);
        }
    }

    private async void OnIncludeToScansToggleClick(object sender, RoutedEventArgs e)
    {
        if (DataContext is ExternalStorageScanSettingsViewModel viewModel)
        {
            await viewModel.ToggleIncludeExternalDeviceToScans(((ToggleButton)sender).IsChecked == true);
        }
    }
}
