/*
 * Code-behind for a WPF user control whose visuals come entirely from its XAML, with no properties
 * or handlers.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.Misc.Antivirus
{
    /// <summary>
    /// Interaction logic for DarkRoundedSquareAntivirusLogo.xaml
    /// </summary>
    public partial class DarkRoundedSquareAntivirusLogo : UserControl
    {
        public DarkRoundedSquareAntivirusLogo()
        {
            // Loads and connects the markup-defined elements.
            InitializeComponent();
        }
    }
}
