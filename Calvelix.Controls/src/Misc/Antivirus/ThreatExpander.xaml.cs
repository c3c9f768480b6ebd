/*
 * Code-behind for the ThreatExpander partial class; the constructor only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.Misc.Antivirus;

public partial class ThreatExpander
{
    public ThreatExpander()
    {
        InitializeComponent();
    }
}
