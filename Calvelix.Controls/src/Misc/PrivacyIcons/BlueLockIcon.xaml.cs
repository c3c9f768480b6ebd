using System.Windows.Controls;

namespace Calvelix.Controls.Misc.PrivacyIcons
{
    /// <summary>
    /// Interaction logic for BlueLockIcon.xaml.
    /// </summary>
    public partial class BlueLockIcon : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the icon geometry; without it nothing is drawn.
        /// </summary>
        public BlueLockIcon()
        {
            // Must stay, since the icon has no visuals defined in code.
            InitializeComponent();
        }
    }
}
