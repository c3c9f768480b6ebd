/*
 * Code-behind for this IconBase icon; the constructor loads its XAML-defined content.
 */
#nullable disable
using Calvelix.Controls;

namespace Calvelix.Controls.DesignSystem.Icons.BasicIcons.Setting;

public partial class EarnCalvelixSetting : IconBase
{
    public EarnCalvelixSetting() => this.InitializeComponent();
}
