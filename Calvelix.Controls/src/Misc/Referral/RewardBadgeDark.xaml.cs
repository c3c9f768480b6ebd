using System.Windows.Controls;

namespace Calvelix.Controls.Misc.Referral
{
    /// <summary>
    /// Interaction logic for RewardBadgeDark.xaml.
    /// </summary>
    public partial class RewardBadgeDark : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the dark badge XAML; without it the control is empty.
        /// </summary>
        public RewardBadgeDark()
        {
            // Must stay, since all visuals come from the XAML loaded here.
            InitializeComponent();
        }
    }
}
