/*
 * Code-behind for the Vulnerable partial class; the constructor only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.Misc.Antivirus;

public partial class Vulnerable
{
    public Vulnerable()
    {
        InitializeComponent();
    }
}
