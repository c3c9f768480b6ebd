/*
 * Code-behind for the TelleRenLogo partial class; the constructor only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.Misc.Antivirus;

public partial class TelleRenLogo
{
    public TelleRenLogo()
    {
        InitializeComponent();
    }
}
