/*
 * Code-behind for a WPF user control whose entire content is declared in its XAML file.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Calvelix.Controls.Misc.Antivirus
{
    /// <summary>
    /// Interaction logic for GenericVirus.xaml
    /// </summary>
    public partial class GenericVirus : UserControl
    {
        public GenericVirus()
        {
            // Builds the element tree; without it the control stays empty.
            InitializeComponent();
        }
    }
}
