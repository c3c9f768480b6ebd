/*
 * Code-behind for the logo icon control; the drawing itself is defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Calvelix.Controls.DesignSystem.Icons.BasicIcons;

public partial class CalvelixLogoIcon : UserControl
{
    public CalvelixLogoIcon()
    {
        InitializeComponent();
    }
}
