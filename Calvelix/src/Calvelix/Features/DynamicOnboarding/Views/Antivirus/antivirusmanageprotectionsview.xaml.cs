/*
 * Code-behind for the antivirus manage-protections onboarding step; the constructor just loads the
 * layout from its XAML markup.
 */
using Calvelix.Features.DynamicOnboarding.Views.Common;

namespace Calvelix.Features.DynamicOnboarding.Views.Antivirus
{
    public partial class AntivirusManageProtectionsView : DynamicOnboardingFeatureBase
    {
        public AntivirusManageProtectionsView()
        {
            InitializeComponent();
        }
    }
}
