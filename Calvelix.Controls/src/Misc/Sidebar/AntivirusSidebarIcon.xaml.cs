/*
 * Markup-defined sidebar icon whose constructor runs only the InitializeComponent call that loads
 * its XAML content.
 */
using System.Windows.Controls;

namespace Calvelix.Controls.Misc.Sidebar
{
    /// <summary>
    /// Interaction logic for AntivirusSidebarIcon.xaml.
    /// </summary>
    public partial class AntivirusSidebarIcon : UserControl
    {
        public AntivirusSidebarIcon()
        {
            InitializeComponent();
        }
    }
}
