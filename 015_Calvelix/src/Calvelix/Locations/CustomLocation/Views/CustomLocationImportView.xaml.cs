using System.Windows.Controls;

namespace Calvelix.Locations.CustomLocation.Views
{
    public partial class CustomLocationImportView : UserControl
    {
        public CustomLocationImportView()
        {
            // Loads the paired XAML markup; this must run before any declared element is used.
            InitializeComponent();
        }
    }
}
