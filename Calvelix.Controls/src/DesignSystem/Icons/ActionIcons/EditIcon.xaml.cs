/*
 * Code-behind for a UserControl whose content is defined in XAML.
 */
using System.Windows.Controls;

namespace Calvelix.Controls.DesignSystem.Icons.ActionIcons;

public partial class EditIcon : UserControl
{
    public EditIcon()
    { 
        // Loads the element tree from the paired XAML.
        InitializeComponent();
    }
}
