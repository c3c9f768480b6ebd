/*
 * Code-behind that only loads this icon's XAML markup through InitializeComponent.
 */
using System.Windows.Controls;

namespace Calvelix.Controls.Misc.Navigation;

public partial class MinimizeScreenIcon : UserControl
{
    public MinimizeScreenIcon()
    {
        InitializeComponent();
    }
}
