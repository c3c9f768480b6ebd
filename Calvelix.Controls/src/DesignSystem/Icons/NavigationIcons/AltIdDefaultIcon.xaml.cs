/*
 * Code-behind for a WPF user control whose content comes entirely from its XAML markup.
 */
using System.Windows.Controls;

namespace Calvelix.Controls.DesignSystem.Icons.NavigationIcons
{
    /// <summary>
    /// Interaction logic for AltIdDefaultIcon.xaml
    /// </summary>
    public partial class AltIdDefaultIcon : UserControl
    {
        public AltIdDefaultIcon()
        {
            InitializeComponent();
        }
    }
}
