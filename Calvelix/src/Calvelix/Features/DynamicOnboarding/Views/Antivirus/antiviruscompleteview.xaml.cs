/*
 * Code-behind for the antivirus completion onboarding step; its constructor only loads the
 * XAML-defined layout.
 */
using Calvelix.Features.DynamicOnboarding.Views.Common;

namespace Calvelix.Features.DynamicOnboarding.Views.Antivirus
{
    public partial class AntivirusCompleteView : DynamicOnboardingFeatureBase
    {
        public AntivirusCompleteView()
        {
            InitializeComponent();
        }
    }
}
