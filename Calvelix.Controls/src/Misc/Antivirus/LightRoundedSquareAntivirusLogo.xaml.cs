/*
 * Code-behind for a WPF user control with no logic; its visuals come only from the paired XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.Misc.Antivirus
{
    /// <summary>
    /// Interaction logic for LightRoundedSquareAntivirusLogo.xaml
    /// </summary>
    public partial class LightRoundedSquareAntivirusLogo : UserControl
    {
        public LightRoundedSquareAntivirusLogo()
        {
            // Loads and connects the markup-defined elements.
            InitializeComponent();
        }
    }
}
