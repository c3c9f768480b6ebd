/*
 * Code-behind for the usability-fixes search-complete onboarding step; the constructor only loads
 * its XAML markup.
 */
using Calvelix.Features.DynamicOnboarding.Views.Common;

namespace Calvelix.Features.DynamicOnboarding.Views.Search.UsabilityFixes;

public partial class SearchCompleteUsabilityFixesView : DynamicOnboardingFeatureBase
{
    public SearchCompleteUsabilityFixesView()
    {
        InitializeComponent();
    }
}
