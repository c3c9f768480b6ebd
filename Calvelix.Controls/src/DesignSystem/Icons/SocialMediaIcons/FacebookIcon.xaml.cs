/*
 * Code-behind for this IconBase icon; the constructor loads its XAML-defined content.
 */
#nullable disable
using Calvelix.Controls;

namespace Calvelix.Controls.DesignSystem.Icons.SocialMediaIcons;

public partial class FacebookIcon : IconBase
{
    public FacebookIcon() => this.InitializeComponent();
}
