using System.Windows.Controls;

namespace Calvelix.Controls.Misc.PrivacyIcons
{
    /// <summary>
    /// Interaction logic for ProtectedIcon.xaml.
    /// </summary>
    public partial class ProtectedIcon : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the XAML drawing; without it the icon is empty.
        /// </summary>
        public ProtectedIcon()
        {
            // Must stay, since all visuals come from the XAML loaded here.
            InitializeComponent();
        }
    }
}
