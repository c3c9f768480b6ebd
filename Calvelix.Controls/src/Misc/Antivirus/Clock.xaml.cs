/*
 * Code-behind for a WPF user control that adds no behavior beyond loading its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Calvelix.Controls.Misc.Antivirus
{
    /// <summary>
    /// Interaction logic for Clock.xaml
    /// </summary>
    public partial class Clock : UserControl
    {
        public Clock()
        {
            // Without this call the control would render nothing.
            InitializeComponent();
        }
    }
}
