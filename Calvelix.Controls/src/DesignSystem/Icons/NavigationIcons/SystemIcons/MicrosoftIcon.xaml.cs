/*
 * Code-behind only: the constructor calls InitializeComponent so the paired XAML supplies this
 * icon's content.
 */
using System.Windows.Controls;

namespace Calvelix.Controls.DesignSystem.Icons.NavigationIcons.SystemIcons
{
    public partial class MicrosoftIcon : IconBase
    {
        public MicrosoftIcon()
        {
            InitializeComponent();
        }
    }
}
