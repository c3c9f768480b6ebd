/*
 * Code-behind that forwards a toggle button click to the view model together with the button's new
 * checked state.
 */
namespace TelleRen.ExternalDevices.Views
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using TelleRen.ExternalDevices.ViewModels;

    public partial class ExternalMediaScanToggleView : UserControl
    {
        public ExternalMediaScanToggleView()
        {
        }

        /// <summary>
        /// ToggleExternalDeviceScan takes the new state, which the naming conventions cannot pass.
        /// </summary>
        private async void OnToggleClick( object sender, RoutedEventArgs e )
        {
            if ( DataContext is ExternalMediaScanToggleViewModel viewModel )
            {
                // IsChecked is a nullable bool. Comparing it to true turns the indeterminate null
                // state into false, which is a disable request.
                await viewModel.ToggleExternalDeviceScan( ( (ToggleButton)sender ).IsChecked == true );
            }
        }
    }
}
