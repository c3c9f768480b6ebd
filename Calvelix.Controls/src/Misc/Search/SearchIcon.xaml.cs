using System.Windows.Controls;

namespace Calvelix.Controls.Misc.Search
{
    /// <summary>
    /// Interaction logic for SearchIcon.xaml.
    /// </summary>
    public partial class SearchIcon : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the XAML drawing; without it nothing appears.
        /// </summary>
        public SearchIcon()
        {
            // Must stay, since the icon has no visuals defined in code.
            InitializeComponent();
        }
    }
}
