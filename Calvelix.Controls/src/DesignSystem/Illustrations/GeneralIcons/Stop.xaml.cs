/*
 * Code-behind for a WPF UserControl rendered from its XAML markup.
 */
using System.Windows.Automation;
using System.Windows.Controls;

namespace Calvelix.Controls.DesignSystem.Illustrations.GeneralIcons;

public partial class Stop : UserControl
{
    public Stop()
    {
        // Loads the elements declared in the markup.
        InitializeComponent();
    }
}
