/*
 * Declares a user control with no properties or logic of its own; its constructor only loads the
 * component.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Calvelix.Controls.CustomComponents.StatusIcon
{
    /// <summary>
    /// Interaction logic for PersonIcon.xaml
    /// </summary>
    public partial class PersonIcon : UserControl
    {
        public PersonIcon()
        {
            InitializeComponent();
        }
    }
}
