using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.DesignSystem.ToolTip;

/// <summary>
/// Onboarding tip placed next to the element it explains; PointDirection is the side its pointer
/// faces (Top by default). The tip's text is its content.
/// </summary>
public class OnboardingToolTip : ContentControl
{
    public static readonly DependencyProperty PointDirectionProperty = DependencyProperty.Register(
        nameof(PointDirection), typeof(Dock), typeof(OnboardingToolTip), new PropertyMetadata(Dock.Top));

    public Dock PointDirection
    {
        get => (Dock)GetValue(PointDirectionProperty);
        set => SetValue(PointDirectionProperty, value);
    }
}
