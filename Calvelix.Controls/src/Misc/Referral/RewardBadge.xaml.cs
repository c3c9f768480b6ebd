using System.Windows.Controls;

namespace Calvelix.Controls.Misc.Referral
{
    /// <summary>
    /// Interaction logic for RewardBadge.xaml.
    /// </summary>
    public partial class RewardBadge : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the badge XAML; without it nothing is drawn.
        /// </summary>
        public RewardBadge()
        {
            // Must stay, since the badge has no visuals defined in code.
            InitializeComponent();
        }
    }
}
