using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using TelleRen.NetProtection.ViewModels;

namespace TelleRen.NetProtection.Views
{
    /// <summary>
    /// The switch is laid out in the XAML.
    /// </summary>
    public partial class NetProtectionToggleView : UserControl
    {
        public NetProtectionToggleView()
        {
        }

        /// <summary>
        /// ToggleNetProtection takes the new state, which the naming conventions cannot pass.
        /// </summary>
        private async void OnToggleClick(object sender, RoutedEventArgs e)
        {
            if (DataContext is NetProtectionToggleViewModel viewModel)
            {
                await viewModel.ToggleNetProtection(((ToggleButton)sender).IsChecked == true);
            }
        }
    }
}
