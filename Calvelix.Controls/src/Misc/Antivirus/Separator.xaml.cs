/*
 * Code-behind for this Separator partial class; the constructor only loads its XAML.
 */
using System.Windows;

namespace Calvelix.Controls.Misc.Antivirus;

public partial class Separator
{
    public Separator()
    {
        InitializeComponent();
    }
}
