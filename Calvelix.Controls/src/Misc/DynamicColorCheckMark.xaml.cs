/*
 * Code-behind for a user control; constructing it only loads the markup declared in its XAML.
 */
using System.Windows.Controls;

namespace Calvelix.Controls.Misc
{
    public partial class DynamicColorCheckMark : UserControl
    {
        public DynamicColorCheckMark()
        {
            InitializeComponent();
        }
    }
}
