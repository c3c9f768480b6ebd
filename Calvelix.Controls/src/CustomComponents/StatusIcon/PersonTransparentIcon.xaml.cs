/*
 * Declares a user control with no properties or logic of its own; the constructor does nothing
 * beyond loading the component.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Calvelix.Controls.CustomComponents.StatusIcon
{
    /// <summary>
    /// Interaction logic for PersonTransparentIcon.xaml
    /// </summary>
    public partial class PersonTransparentIcon : UserControl
    {
        public PersonTransparentIcon()
        {
            InitializeComponent();
        }
    }
}
