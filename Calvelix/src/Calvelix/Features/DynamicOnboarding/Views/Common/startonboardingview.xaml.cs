/*
 * Code-behind for the start-onboarding split-screen view; the constructor only loads its markup.
 */
using Calvelix.Controls.Layout;

namespace Calvelix.Features.DynamicOnboarding.Views.Common
{
    public partial class StartOnboardingView : SplitScreenBase
    {
        public StartOnboardingView()
        {
            InitializeComponent();
        }
    }
}
