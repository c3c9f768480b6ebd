/*
 * WPF code-behind whose constructor only builds the view from its paired XAML through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace Calvelix.Features.DynamicOnboarding.Views;

public partial class OnboardingView : UserControl
{
    public OnboardingView()
    {
        InitializeComponent();
    }
}
