/*
 * Declares an icon control with no code of its own beyond loading its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.DesignSystem.Icons.SelectionIcons
{
    /// <summary>
    /// Interaction logic for AddIcon.xaml
    /// </summary>
    public partial class AddIcon : IconBase
    {
        public AddIcon()
        {
            InitializeComponent();
        }
    }
}
