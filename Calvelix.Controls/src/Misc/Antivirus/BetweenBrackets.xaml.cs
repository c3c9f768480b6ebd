/*
 * Code-behind for a WPF user control whose content is defined entirely in its XAML file.
 */
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Calvelix.Controls.Misc.Antivirus
{
    /// <summary>
    /// Interaction logic for BetweenBrackets.xaml
    /// </summary>
    public partial class BetweenBrackets : UserControl
    {
        public BetweenBrackets()
        {
            // Builds the element tree from the compiled XAML.
            InitializeComponent();
        }
    }
}
