using System.Windows.Controls;

namespace Calvelix.Controls.Misc.Sidebar
{
    /// <summary>
    /// Interaction logic for SearchSidebarIcon.xaml.
    /// </summary>
    public partial class SearchSidebarIcon : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the icon drawing; without it the control is empty.
        /// </summary>
        public SearchSidebarIcon()
        {
            // Must stay, since the icon has no visuals defined in code.
            InitializeComponent();
        }
    }
}
