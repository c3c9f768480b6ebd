/*
 * Code-behind for this IconBase icon; the constructor loads its XAML-defined content.
 */
#nullable disable
using Calvelix.Controls;

namespace Calvelix.Controls.DesignSystem.Icons.BasicIcons;

public partial class WebsiteSafetyIcon : IconBase
{
    public WebsiteSafetyIcon() => this.InitializeComponent();
}
