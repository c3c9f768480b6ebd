using System.Windows;
using System.Windows.Controls;
using Calvelix.Locations.CustomLocation.ViewModels;
using Location = Calvelix.Domain.Locations.CustomLocation;

namespace Calvelix.Locations.CustomLocation.Views
{
    public partial class CustomLocationImportView : UserControl
    {
        public CustomLocationImportView()
        {
            // Loads the paired XAML markup; this must run before any declared element is used.
            InitializeComponent();
        }

        /// <summary>
        /// A location's delete button passes its row to Delete, which takes a parameter that the
        /// naming conventions cannot pass.
        /// </summary>
        private async void OnDeleteClick(object sender, RoutedEventArgs e)
        {
            if (DataContext is CustomLocationImportViewModel viewModel && ((FrameworkElement)sender).DataContext is Location location)
            {
                await viewModel.Delete(location);
            }
        }
    }
}
