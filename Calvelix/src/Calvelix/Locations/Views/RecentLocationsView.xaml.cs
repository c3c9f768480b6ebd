using System.Windows.Controls;

namespace Calvelix.Locations.Views
{
    /// <summary>
    /// Interaction logic for RecentLocationsView.xaml
    /// </summary>
    public partial class RecentLocationsView : UserControl
    {
        /// <summary>
        /// View listing recently used locations, with its layout defined in XAML.
        /// </summary>
        public RecentLocationsView()
        {
            this.InitializeComponent();
        }
    }
}
