using System.Windows.Controls;

namespace Calvelix.Controls.Misc.DynamicOnboarding;

/// <summary>
/// Interaction logic for AntivirusActiveIcon.xaml
/// </summary>
public partial class AntivirusActiveIcon : UserControl
{
    /// <summary>
    /// Builds the icon's visual tree from AntivirusActiveIcon.xaml, and it has no other state.
    /// </summary>
    public AntivirusActiveIcon()
    {
        InitializeComponent();
    }
}
