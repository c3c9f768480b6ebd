/*
 * Code-behind for an onboarding view whose constructor only loads its XAML markup.
 */
namespace Calvelix.Features.DynamicOnboarding.Views.Vpn {

    /// <summary>
    /// VpnDescriptionView
    /// </summary>
    public partial class VpnDescriptionView : Calvelix.Features.DynamicOnboarding.Views.Common.DynamicOnboardingFeatureBase {

        public VpnDescriptionView() {
            // Must run before any element named in the XAML is accessed.
            InitializeComponent();
        }
    }
}
