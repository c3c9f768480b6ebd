/*
 * Settings view that passes each toggle click to its view model, with the toggle's new checked
 * state, and awaits the returned task.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using TelleRen.ExternalDevices.ViewModels;

namespace TelleRen.ExternalDevices.Views;

public partial class ExternalStorageScansSettingsView : UserControl
{
    public ExternalStorageScansSettingsView() => InitializeComponent();

    /// <summary>
    /// The toggle methods take the new state, which the naming conventions cannot pass.
    /// </summary>
    private async void OnNotificationsToggleClick(object sender, RoutedEventArgs e)
    {
        // With any other DataContext, the click is ignored.
        if (DataContext is ExternalStorageScansSettingsViewModel viewModel)
        {
            // A ToggleButton has already flipped IsChecked when Click fires; a null
            // (indeterminate) value is passed as false.
            await viewModel.ToggleExternalDeviceScanNotifications(((ToggleButton)sender).IsChecked == true);
        }
    }

    private async void OnIncludeToScansToggleClick(object sender, RoutedEventArgs e)
    {
        if (DataContext is ExternalStorageScansSettingsViewModel viewModel)
        {
            await viewModel.ToggleIncludeExternalDeviceToScans(((ToggleButton)sender).IsChecked == true);
        }
    }
}
