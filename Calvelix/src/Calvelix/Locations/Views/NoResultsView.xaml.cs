using System.Windows.Controls;

namespace Calvelix.Locations.Views
{
    /// <summary>
    /// Interaction logic for NoResultsView.xaml
    /// </summary>
    public partial class NoResultsView : UserControl
    {
        /// <summary>
        /// View shown when a search returns no locations.
        /// </summary>
        public NoResultsView()
        {
        }
    }
}
