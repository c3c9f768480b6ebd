/*
 * Creates this IconBase control by loading its content from the paired XAML markup.
 */
using System.Windows.Controls;

namespace Calvelix.Controls.DesignSystem.Icons.NavigationIcons.SystemIcons
{
    public partial class AppleIcon : IconBase
    {
        public AppleIcon()
        {
            InitializeComponent();
        }
    }
}
