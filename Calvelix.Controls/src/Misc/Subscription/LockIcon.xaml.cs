using System.Windows.Controls;

namespace Calvelix.Controls.Misc.Subscription
{
    /// <summary>
    /// Interaction logic for LockIcon.xaml.
    /// </summary>
    public partial class LockIcon : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the XAML drawing; without it the control renders empty.
        /// </summary>
        public LockIcon()
        {
            // Must run first, since the XAML-defined drawing is built only here.
            InitializeComponent();
        }
    }
}
