/*
 * Code-behind that builds the RemoveIcon user control from its XAML by calling
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace Calvelix.Controls.DesignSystem.Icons.SelectionIcons;

public partial class RemoveIcon : UserControl
{
    public RemoveIcon()
    {
        InitializeComponent();
    }
}
