/*
 * Code-behind for the Tick partial class; the constructor only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.Misc.Antivirus;

public partial class Tick
{
    public Tick()
    {
        InitializeComponent();
    }
}
