/*
 * Partial IconBase subclass; constructing it loads its visual tree from the matching XAML markup.
 */
using System.Windows.Controls;

namespace Calvelix.Controls.DesignSystem.Icons.NavigationIcons.SystemIcons
{
    public partial class GoogleIcon : IconBase
    {
        public GoogleIcon()
        {
            InitializeComponent();
        }
    }
}
