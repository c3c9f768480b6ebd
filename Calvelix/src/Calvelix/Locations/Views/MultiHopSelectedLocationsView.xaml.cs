using System.Windows.Controls;

namespace Calvelix.Locations.Views
{
    /// <summary>
    /// Interaction logic for MultiHopSelectedLocationsView.xaml
    /// </summary>
    public partial class MultiHopSelectedLocationsView : UserControl
    {
        /// <summary>
        /// View listing the locations currently selected for a multi-hop route.
        /// </summary>
        public MultiHopSelectedLocationsView()
        {
        }
    }
}
