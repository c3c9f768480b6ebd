/*
 * Code-behind for this IconBase icon; the constructor loads its XAML-defined content.
 */
#nullable disable
using Calvelix.Controls;

namespace Calvelix.Controls.DesignSystem.Icons.NotificationIcons;

public partial class InfoIcon : IconBase
{
    public InfoIcon() => this.InitializeComponent();
}
