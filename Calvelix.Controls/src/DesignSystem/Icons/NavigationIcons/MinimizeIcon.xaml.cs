/*
 * Code-behind for an icon control that only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace Calvelix.Controls.DesignSystem.Icons.NavigationIcons
{
    public partial class MinimizeIcon : UserControl
    {
        public MinimizeIcon()
        {
            InitializeComponent();
        }
    }
}
