/*
 * Code-behind for a WPF user control that adds no behavior; its XAML declares everything it shows.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Calvelix.Controls.Misc.Authentication
{
    /// <summary>
    /// Interaction logic for ManualConnectionLogo.xaml
    /// </summary>
    public partial class ManualConnectionLogo : UserControl
    {
        public ManualConnectionLogo()
        {
            // Loads and connects the markup-defined elements.
            InitializeComponent();
        }
    }
}
