/*
 * Code-behind for an onboarding-completed usability-fixes split-screen view; the constructor only
 * loads its markup.
 */
using Calvelix.Controls.Layout;

namespace Calvelix.Features.DynamicOnboarding.Views.Common
{
    public partial class OnboardingCompletedUsabilityFixesView : SplitScreenBase
    {
        public OnboardingCompletedUsabilityFixesView()
        {
            InitializeComponent();
        }
    }
}
