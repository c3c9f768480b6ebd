using System.Windows.Controls;

namespace Calvelix.Locations.Views
{
    /// <summary>
    /// Interaction logic for LocationSearchView.xaml
    /// </summary>
    public partial class LocationSearchView : UserControl
    {
        /// <summary>
        /// View for location search results, with its layout defined entirely in XAML.
        /// </summary>
        public LocationSearchView()
        {
            this.InitializeComponent();
        }
    }
}
