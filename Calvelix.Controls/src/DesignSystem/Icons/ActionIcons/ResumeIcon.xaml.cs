/*
 * Code-behind for an icon control whose visuals come from XAML.
 */
using System.Windows.Controls;

namespace Calvelix.Controls.DesignSystem.Icons.ActionIcons;

public partial class ResumeIcon : UserControl
{
    public ResumeIcon()
    {
        InitializeComponent();
    }
}
