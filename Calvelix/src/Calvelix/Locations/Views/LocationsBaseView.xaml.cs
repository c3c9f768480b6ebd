using Calvelix.Domain.VPN;
using Calvelix.Headers;
using Calvelix.Locations.ViewModels;
using Calvelix.Utilities;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Calvelix.Locations.Views
{
    /// <summary>
    /// Interaction logic for LocationsBaseView.xaml
    /// </summary>
    public partial class LocationsBaseView : UserControl
    {
        /// <summary>
        /// Shared base view for the locations screens. All of its layout and bindings come from
        /// XAML, but for the tabs' clicks below.
        /// </summary>
        public LocationsBaseView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// A tab's Tag is the location type it shows, which SwitchLocationType takes as its argument.
        /// </summary>
        private void OnTabClick(object sender, RoutedEventArgs e)
        {
            if (DataContext is LocationsBaseViewModel viewModel && sender is FrameworkElement { Tag: Calvelix.Domain.Locations.LocationType type })
            {
                viewModel.SwitchLocationType(type);
            }
        }
    }
}
