/*
 * Code-behind for the onboarding-completed split-screen view; construction just loads its markup.
 */
using Calvelix.Controls.Layout;

namespace Calvelix.Features.DynamicOnboarding.Views.Common
{
    public partial class OnboardingCompletedView : SplitScreenBase
    {
        public OnboardingCompletedView()
        {
            InitializeComponent();
        }
    }
}
