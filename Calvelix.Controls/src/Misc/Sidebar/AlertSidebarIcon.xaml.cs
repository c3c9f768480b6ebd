using System.Windows.Controls;

namespace Calvelix.Controls.Misc.Sidebar
{
    /// <summary>
    /// Interaction logic for AlertSidebarIcon.xaml.
    /// </summary>
    public partial class AlertSidebarIcon : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the icon geometry; without it nothing is drawn.
        /// </summary>
        public AlertSidebarIcon()
        {
            // Must stay, since the XAML shapes are created only by this call.
            InitializeComponent();
        }
    }
}
