/*
 * Loads its XAML markup into a UserControl and adds no logic.
 */
using System.Windows.Controls;

namespace Calvelix.Controls.Misc.DynamicOnboarding
{
    public partial class StopIcon : UserControl
    {
        public StopIcon()
        {
            InitializeComponent();
        }
    }
}
