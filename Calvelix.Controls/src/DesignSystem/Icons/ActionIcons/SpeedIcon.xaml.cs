using System.Windows.Controls;

namespace Calvelix.Controls.DesignSystem.Icons.ActionIcons;
/// <summary>
/// Interaction logic for SpeedIcon.xaml
/// </summary>
public partial class SpeedIcon
{
    public SpeedIcon()
    {
        // Loads the drawing from SpeedIcon.xaml; without it the icon shows nothing.
        InitializeComponent();
    }
}
