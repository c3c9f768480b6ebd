/*
 * Code-behind for the usability-fixes start-onboarding split-screen view; the constructor only
 * loads markup.
 */
using Calvelix.Controls.Layout;

namespace Calvelix.Features.DynamicOnboarding.Views.Common
{
    public partial class StartOnboardingUsabilityFixesView : SplitScreenBase
    {
        public StartOnboardingUsabilityFixesView()
        {
            InitializeComponent();
        }
    }
}
