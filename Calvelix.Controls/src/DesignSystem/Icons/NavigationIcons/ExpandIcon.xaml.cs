/*
 * Code-behind whose constructor builds this IconBase control from its paired XAML markup.
 */
using System.Windows.Controls;

namespace Calvelix.Controls.DesignSystem.Icons.NavigationIcons
{
    public partial class ExpandIcon : IconBase
    {
        public ExpandIcon()
        {
            InitializeComponent();
        }
    }
}
