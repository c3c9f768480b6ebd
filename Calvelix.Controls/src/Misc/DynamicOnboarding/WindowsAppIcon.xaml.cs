/*
 * Plain UserControl that only loads its XAML markup when constructed.
 */
using System.Windows.Controls;

namespace Calvelix.Controls.Misc.DynamicOnboarding
{
    public partial class WindowsAppIcon : UserControl
    {
        public WindowsAppIcon()
        {
            InitializeComponent();
        }
    }
}
