using System.Windows;
using System.Windows.Controls;
using Calvelix.Locations.CustomLocation.ViewModels;
using Location = Calvelix.Domain.Locations.CustomLocation;

namespace Calvelix.Locations.CustomLocation.Views
{
    public partial class CustomLocationListView : UserControl
    {
        public CustomLocationListView()
        {
            // Builds the visual tree from the companion XAML before the control is shown.
            InitializeComponent();
        }

        /// <summary>
        /// A location's button passes its row to Connect, which takes a parameter that the naming
        /// conventions cannot pass.
        /// </summary>
        private async void OnConnectClick(object sender, RoutedEventArgs e)
        {
            if (DataContext is CustomLocationListViewModel viewModel && ((FrameworkElement)sender).DataContext is Location location)
            {
                await viewModel.Connect(location);
            }
        }
    }
}
