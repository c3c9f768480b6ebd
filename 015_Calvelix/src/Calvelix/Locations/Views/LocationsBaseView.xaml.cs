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
        /// XAML.
        /// </summary>
        public LocationsBaseView()
        {
            this.InitializeComponent();
        }
    }
}
