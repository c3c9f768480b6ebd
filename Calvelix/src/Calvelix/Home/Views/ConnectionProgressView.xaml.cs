/*
 * Code-behind that loads the control's XAML layout through InitializeComponent at construction.
 */
using System.Windows.Controls;

namespace Calvelix.Home.Views
{
    public partial class ConnectionProgressView : UserControl
    {
        public ConnectionProgressView()
        {
            InitializeComponent();
        }
    }
}
