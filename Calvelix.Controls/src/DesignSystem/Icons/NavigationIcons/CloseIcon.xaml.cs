/*
 * A plain user control whose constructor only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace Calvelix.Controls.DesignSystem.Icons.NavigationIcons;

public partial class CloseIcon : UserControl
{
    public CloseIcon()
    {
        InitializeComponent();
    }
}
