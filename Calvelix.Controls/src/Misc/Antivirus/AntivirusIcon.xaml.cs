/*
 * Code-behind for a WPF user control with no logic of its own; everything it shows comes from
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Calvelix.Controls.Misc.Antivirus
{
    /// <summary>
    /// Interaction logic for AntivirusIcon.xaml
    /// </summary>
    public partial class AntivirusIcon : UserControl
    {
        public AntivirusIcon()
        {
            // Loads the paired XAML and builds the element tree.
            InitializeComponent();
        }
    }
}
