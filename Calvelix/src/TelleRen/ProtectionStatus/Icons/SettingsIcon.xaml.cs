using Calvelix.Controls.DesignSystem.Icons;

namespace TelleRen.ProtectionStatus.Icons;

/// <summary>
/// Interaction logic for SettingsIcon.xaml
/// </summary>
public partial class SettingsIcon : IconBase
{
    public SettingsIcon()
    {
        // Loads the paired XAML; named elements stay null until this runs.
        InitializeComponent();
    }
}
