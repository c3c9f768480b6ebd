/*
 * Code-behind for the EllipseBgRed partial class; the constructor only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.Misc.Antivirus.Ellipses;

public partial class EllipseBgRed
{
    public EllipseBgRed()
    {
        InitializeComponent();
    }
}
