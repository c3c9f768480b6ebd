/*
 * Code-behind for a WPF user control with no properties or handlers; all visuals come from its
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Markup;

namespace Calvelix.Controls.Misc.Antivirus
{
    /// <summary>
    /// Interaction logic for Safe.xaml
    /// </summary>
    public partial class Safe : UserControl
    {
        public Safe()
        {
            // Builds the element tree from the compiled XAML.
            InitializeComponent();
        }
    }
}
