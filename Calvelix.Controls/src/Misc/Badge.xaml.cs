/*
 * Code-behind that only loads the badge's XAML through InitializeComponent.
 */
using System.Windows.Controls;

namespace Calvelix.Controls.Misc;

public partial class Badge
{
    public Badge()
    {
        InitializeComponent();
    }
}
