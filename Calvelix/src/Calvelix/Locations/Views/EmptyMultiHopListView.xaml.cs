/*
 * Code-behind for a WPF user control whose content is defined wholly in its XAML.
 */
using Caliburn.Micro;

namespace Calvelix.Locations.Views
{
    public partial class EmptyMultiHopListView : System.Windows.Controls.UserControl
    {
        public EmptyMultiHopListView()
        {
            this.InitializeComponent();
        }
    }
}
