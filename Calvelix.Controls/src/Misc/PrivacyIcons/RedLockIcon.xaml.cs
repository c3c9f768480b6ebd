using System.Windows.Controls;

namespace Calvelix.Controls.Misc.PrivacyIcons
{
    /// <summary>
    /// Interaction logic for RedLockIcon.xaml.
    /// </summary>
    public partial class RedLockIcon : UserControl
    {
        /// <summary>
        /// InitializeComponent builds the icon shapes; without it the control is blank.
        /// </summary>
        public RedLockIcon()
        {
            // Must stay, since the icon has no visuals defined in code.
            InitializeComponent();
        }
    }
}
