using Calvelix.Controls.Layout;

namespace Calvelix.Features.Referral.Views
{
    public partial class ReferralWithSocialsView : SplitScreenBase
    {
        public ReferralWithSocialsView()
        {
            // Loads the XAML-defined content onto the split-screen base layout.
            InitializeComponent();
        }
    }
}
