using System.Windows.Controls;

namespace Calvelix.Locations.CustomLocation.Views
{
    public partial class CustomLocationListView : UserControl
    {
        public CustomLocationListView()
        {
            // Builds the visual tree from the companion XAML before the control is shown.
            InitializeComponent();
        }
    }
}
