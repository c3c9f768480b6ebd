/*
 * Sidebar icon defined in markup; its constructor only calls InitializeComponent, which builds its
 * elements from the XAML.
 */
using System.Windows.Controls;

namespace Calvelix.Controls.Misc.Sidebar
{
    /// <summary>
    /// Interaction logic for AlternativeIdSidebarIcon.xaml.
    /// </summary>
    public partial class AlternativeIdSidebarIcon : UserControl
    {
        public AlternativeIdSidebarIcon()
        {
            InitializeComponent();
        }
    }
}
