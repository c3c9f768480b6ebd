/*
 * Code-behind for a WPF user control with no code beyond loading its markup.
 */
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Calvelix.Controls.Misc.Antivirus
{
    /// <summary>
    /// Interaction logic for DeleteButton.xaml
    /// </summary>
    public partial class DeleteButton : UserControl
    {
        public DeleteButton()
        {
            // Builds the element tree from the compiled XAML.
            InitializeComponent();
        }
    }
}
