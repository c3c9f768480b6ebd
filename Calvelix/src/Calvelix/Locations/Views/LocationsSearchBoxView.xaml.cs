/*
 * Code-behind for a WPF user control whose content comes from its XAML.
 */
namespace Calvelix.Locations.Views
{
    public partial class LocationsSearchBoxView : System.Windows.Controls.UserControl
    {
        public LocationsSearchBoxView()
        {
            this.InitializeComponent();
        }
    }
}
