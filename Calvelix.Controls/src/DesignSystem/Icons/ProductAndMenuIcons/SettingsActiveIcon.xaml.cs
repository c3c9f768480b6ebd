/*
 * IconBase-derived icon code-behind; the constructor just loads the XAML-defined content.
 */
using System.Windows.Controls;

namespace Calvelix.Controls.DesignSystem.Icons.ProductAndMenuIcons;

public partial class SettingsActiveIcon : IconBase
{
    public SettingsActiveIcon()
    {
        InitializeComponent();
    }
}
