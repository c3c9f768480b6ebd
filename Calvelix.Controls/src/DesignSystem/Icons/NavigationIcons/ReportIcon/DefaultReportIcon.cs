/*
 * Code-behind for a report icon control; its constructor only loads its XAML content.
 */
using System.Windows.Controls;

namespace Calvelix.Controls.DesignSystem.Icons.NavigationIcons.ReportIcon;

public partial class DefaultReportIcon : UserControl
{
    public DefaultReportIcon()
    {
        InitializeComponent();
    }
}
