/*
 * Code-behind for a WPF user control; all of its appearance lives in the paired XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Calvelix.Controls.Misc.Antivirus
{
    /// <summary>
    /// Interaction logic for EditButton.xaml
    /// </summary>
    public partial class EditButton : UserControl
    {
        public EditButton()
        {
            // Loads the markup; nothing else runs at construction.
            InitializeComponent();
        }
    }
}
