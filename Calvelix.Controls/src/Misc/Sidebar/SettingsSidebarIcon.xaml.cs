using System.Windows.Controls;

namespace Calvelix.Controls.Misc.Sidebar
{
    /// <summary>
    /// Interaction logic for SettingsSidebarIcon.xaml.
    /// </summary>
    public partial class SettingsSidebarIcon : UserControl
    {
        /// <summary>
        /// InitializeComponent builds the XAML drawing; omitting it renders a blank control.
        /// </summary>
        public SettingsSidebarIcon()
        {
            // Must stay, since all visuals for this icon come from XAML.
            InitializeComponent();
        }
    }
}
