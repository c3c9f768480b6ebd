/*
 * Code-behind for the antivirus description onboarding step, whose constructor only loads its XAML
 * layout.
 */
using Calvelix.Features.DynamicOnboarding.Views.Common;

namespace Calvelix.Features.DynamicOnboarding.Views.Antivirus;

public partial class AntivirusDescriptionView : DynamicOnboardingFeatureBase
{
    public AntivirusDescriptionView()
    {
        InitializeComponent();
    }
}
